/*
 * Runs a master-detail entry screen. The master row lives in the aslist_m table and holds the
 * dates, customer, charge employee and remarks; its detail rows live in aslist_d and appear in
 * dataGrid1. Window_Loaded calls InitControls and then RefreshDataTable, which loads the master
 * (LoadMaster), shows it in the controls (RefreshMaster) and loads the details (RefreshSheet).
 * MasterIndex -1 marks an unsaved slip. Editing the product name on its first detail row calls
 * InsertMaster, and from then on each field edit goes straight to the database through
 * UpdateMaster or UpdateDetail. The detail table keeps one blank input row at its end, and
 * m_isRefreshMaster stops control-change handlers from writing back values that are only being
 * displayed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid.TreeList;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// ASListSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ASListSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Both table names are put straight into the SQL text built by LoadMaster, GetSqlSelect
        /// and RefreshSumGridAll, so they are assigned once in the constructor and then never
        /// reassigned.
        /// </summary>
        readonly string MST_TABLE_NAME;  //mst=마스터
        readonly string DET_TABLE_NAME;  //det=디테일
        /// <summary>
        /// This is the midx of the master on screen, and -1 means a new slip not yet saved.
        /// RefreshMaster tests it with &gt; 0, while ClearScreen, RefreshSheet and the delete paths
        /// test it against -1.
        /// </summary>
        public int MasterIndex { get; private set; }

        /// <summary>
        /// 생성자
        /// </summary>
        public ASListSaveUC() : this(-1) { }

        /// <summary>
        /// Index 0 holds the sum of the detail cost column and index 1 holds the number of detail
        /// rows without the trailing blank row. AddSumGridSale recomputes both and
        /// ClearCustomerInfo zeroes them. DisplayTotal shows only index 0.
        /// </summary>
        double[] m_total = new double[2];
        /// <summary>
        /// Starts as SALE. It chooses the sale or buy price, discount and balance columns in
        /// RefreshCustomerInfo, and it is passed to every product find window as BizMode.
        /// </summary>
        BizMode m_bizMode = BizMode.SALE;

        ASListMstTable m_dbMst;
        ASListDetTable m_dbDet;
        /// <summary>
        /// Holds the result of the LoadMaster query, which has at most one row. Even for a new slip
        /// this query runs, so its columns (including the joined names) become the schema that
        /// NewMaster builds a row from.
        /// </summary>
        DataTable m_dtTableMst;
        /// <summary>
        /// This is the grid's ItemsSource, keyed by m_dbDet.KeyField2 so that Rows.Find and
        /// DataRowDelete work by key. Its last row is the blank input row, which is why many checks
        /// treat Rows.Count &lt;= 1 as "no saved details".
        /// </summary>
        DataTable m_dtTableDet;
        /// <summary>
        /// For a saved master this is Rows[0] of m_dtTableMst. For a new slip NewMaster builds it
        /// and accepts changes, so later ChangedAssign calls can tell which columns really differ.
        /// </summary>
        DataRow m_dtRowMst = null;
        /// <summary>
        /// Customer row loaded by RefreshCustomerInfo, and null after ClearCustomerInfo.
        /// fbCustomer_AfterFind compares its code with the chosen customer to decide whether the
        /// customer changed.
        /// </summary>
        DataRow m_dtRowCust = null;
        /// <summary>
        /// Filled by GridColumn_Pname_Validate or CellValueChanged_Norm and read by
        /// tableView1_CellValueChanged. When several products were picked, that handler walks its
        /// rows after the first to fill and insert further detail rows.
        /// </summary>
        DataTable m_prodFindedTable; // 상품찾기 완료 후 상품정보
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        Dictionary<string, object> m_Items = new Dictionary<string, object>();
        
        /// <summary>
        /// Set by NewMaster and cleared only by LoadMaster for an existing index. InsertMaster
        /// leaves it true, so a slip started here keeps checking INPUT authority in CheckEditable
        /// and skips the data_updated stamp until it is reloaded.
        /// </summary>
        bool m_isNewMaster = false;
        /// <summary>
        /// True only while RefreshMaster pushes row values into controls. The date, employee and
        /// remarks handlers return early on it so that display does not trigger database updates.
        /// </summary>
        bool m_isRefreshMaster = false;
        /// <summary>
        /// Set by RefreshMaster when the deal date is on or before the last closing date, and reset
        /// by ClearScreen. While it is set, CheckEditable, InsertMaster and UpdateDetail refuse
        /// changes.
        /// </summary>
        bool m_isClosedData = false; //마감자료 여부

        /// <summary>
        /// Field names that Enter navigation may stop on. IsTabStopColumn treats a null array as
        /// "every column stops".
        /// </summary>
        string[] m_gridTabStops = null; // 수동 TabStop 컬럼 목록

        /// <summary>
        /// 기준정보 보기 권한만 있는지 여부
        /// </summary>
        bool m_isReadOnlyAuth = false;

        /// <summary>
        /// Set when a product is picked again for an already saved row, so that
        /// tableView1_CellValueChanged still processes the pname cell even if its text did not
        /// change. It is cleared as soon as that handler passes its change check, or when
        /// InputProduct fails.
        /// </summary>
        bool m_bForceCellValueChanged = false;

        /// <summary>
        /// Only sets up fields. Data is not loaded until Window_Loaded, which reads the index
        /// passed here back out of MasterIndex.
        /// </summary>
        public ASListSaveUC(int _masterIndex)
        {
            InitializeComponent();
            MasterIndex = _masterIndex;
            
            MST_TABLE_NAME = "aslist_m";  
            DET_TABLE_NAME = "aslist_d";  
            // Both table helpers share the global connection GVar.Db, the same one the screen's
            // own queries use.
            m_dbMst = new ASListMstTable(GVar.Db);
            m_dbDet = new ASListDetTable(GVar.Db);

            // The grid configuration is looked up by the form configuration's ID, so the form
            // configuration must be created first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each setup step closes the screen on failure, so a screen that could not load its
            // layout, controls or data never stays open half-initialised.
            if (!base.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                this.Close();
                return;
            }

            // MasterIndex is reset to -1 before loading because RefreshDataTable calls
            // ClearScreen. With a real index, ClearScreen would read m_dtTableDet.Rows, and
            // m_dtTableDet is still null on first load.
            int masterindex = MasterIndex;
            MasterIndex = -1;
            if (!RefreshDataTable(masterindex))
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Prepares two customer searches: fbCustomer looks up SALE customers and allows adding new
        /// ones, and m_cust_buy_parm is kept for the grid's cust_buy_name column, limited to BUY
        /// customers of the login user's office. Returns true unconditionally.
        /// </summary>
        private bool InitControls()
        {
            txtRemarks.MaxLength = 100;

            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            parms.BizMode = BizMode.SALE;
            parms.IsAllowAddNew = true;
            fbCustomer.Parms = parms;

            m_cust_buy_parm = new CustomersFindWindow.Params("");
            m_cust_buy_parm.Ocode = GVar.LoginUser.OfficeCode;
            m_cust_buy_parm.BizMode = BizMode.BUY;
            m_cust_buy_parm.IsAllowOptionAddNew = true;

            InitSpread(dataGrid1);

            InitFormConfig();

            return true;
        }

        /// <summary>
        /// Binds the creator, updater and input-type combo columns to code lists and sets the cost
        /// column's decimal places from the database config. When the AddonToolSmart option is on,
        /// the audit columns are hidden for users who are not administrators.
        /// </summary>
        public void InitSpread(MjDataGrid _grid)
        {
            _grid.SetMjStyle(m_cfgGrid, this);
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(CodeType.InputType);
            _grid.SetColumnTypeNumber(col_cost.FieldName, GVar.ConfigDB.OptAmtDecNum);

            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                _grid.SetColumnHidden(col_data_created.FieldName, true);
                _grid.SetColumnHidden(col_data_updated.FieldName, true);
            }
        }

        private void InitFormConfig()
        {
            // Each flag is on only when the stored string is exactly "True". A missing key falls
            // back to "False", so these controls are skipped by Tab unless the user enabled them.
            ControlsUtil.SetTabStop(dtpDealDate, m_cfgForm.GetValue("TabStop_주문일자", "False") == "True");
            ControlsUtil.SetTabStop(dtpPlandate, m_cfgForm.GetValue("TabStop_납품예정일", "False") == "True");
            fbEmployee.IsTabStop = m_cfgForm.GetValue("TabStop_담당자", "False") == "True"; 
            txtRemarks.IsTabStop = m_cfgForm.GetValue("TabStop_주문비고", "False") == "True";

            // The stored value is a semicolon list. For example "pname;cost" gives
            // {"pname","cost"}, and dataGrid1_CurrentColumnChanged then skips every other column
            // when Enter moves the cursor.
            m_gridTabStops = m_cfgForm.GetValue("MainGrid_TabStop", "pname;cname;ctel;asmemo;cost").Split(';');
        
        }

        /// <summary>
        /// Authority is checked here, after rendering, and not in Window_Loaded. A user without
        /// VIEW_OR_USE has the screen closed; a user without INPUT can still view the screen, but
        /// with btnNew disabled.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            if (!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, false, true)) btnNew.IsEnabled = false;

            DoFirstFocus();
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, txtMidx);
        }

        /// <summary>
        /// 읽기권한 설정
        /// </summary>
        /// <param name="_isReadOnly"></param>
        private void SetReadOnlyAuth(bool _isReadOnly)
        {
            // Acts only when the state actually changes, so repeated calls with the same value do
            // not re-enable panels that SetInputEnabled disabled for other reasons.
            if (m_isReadOnlyAuth == _isReadOnly) return;

            m_isReadOnlyAuth = _isReadOnly;
            SetInputEnabled(!_isReadOnly);
        }

        /// <summary>
        /// 첫 포커스설정
        /// </summary>
        private void DoFirstFocus()
        {
            // Focus goes to the first of the deal date, plan date and customer boxes that is
            // reachable by Tab, with the customer box as the fallback.
            if (dtpDealDate.IsTabStop) dtpDealDate.Focus(); 
            else if (dtpPlandate.IsTabStop) dtpPlandate.Focus();
            else fbCustomer.Focus();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // A saved master whose detail table holds only the blank input row is deleted on
            // close, so an empty master is not kept. ClearScreen applies the same rule when the
            // screen switches slips.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet.Rows.Count <= 1)
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
            }
            // The base closing logic and the grid layout save run after the empty-master cleanup,
            // on every close.
            base.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        #region ==================== Toolbar 및 화면 KeyDown ====================
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys map to toolbar buttons through PerformClick, so the button's enabled
            // state and click handler apply just as for a mouse click. Only unmodified presses are
            // handled.
            switch (e.Key)
            {
                // Escape is ignored while a grid cell editor is open, so the grid can use the key
                // to cancel the edit instead of closing the screen.
                case Key.Escape:
                    // 그리드 편집중이면 진행하지 않음
                    if (dataGrid1.View.ActiveEditor != null) return;
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }                    
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnFind);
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

        #region ====================Toolbar Button Events ==================== 버튼

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            DoNewSlip();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Any open find window is closed first. If it is still found afterwards (its close did
            // not complete), no second one is opened.
            Window existWindow = ControlsUtil.GetExistWindow(typeof(ASListFindWindow)); //중복창을없애기 위함
            if (existWindow != null)
            {
                existWindow.Close();
                existWindow = ControlsUtil.GetExistWindow(typeof(ASListFindWindow));
            }
            if (existWindow != null) return;

            ASListFindWindow frm = new ASListFindWindow();
            frm.Owner = this.Owner;
            // The find window calls SaveWindowHandler with the chosen master index, which reloads
            // this screen through RefreshDataTable.
            frm.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            frm.Show();

            AddSumGridSale();
        }

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // When at least one row was deleted, the screen switches to a new slip. ClearScreen
            // inside DoNewSlip then removes the master if nothing but the blank row is left.
            int delCount = DeleteDetail(true);
            if (delCount > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                DoNewSlip();
            }            
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // 선택된 행 삭제
            int delCount = DeleteDetail(false);
            if (delCount > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

                // Only a saved master gets its data_updated stamp. A slip still flagged as new
                // skips it.
                if (!m_isNewMaster)
                    UpdateMaster("data_updated");
            }
            dataGrid1.View.Focus();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate "(GV)PrintYn" authority entry, which is checked before
            // any print content is built.
            if(!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) 
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // 버튼에서 출력 출력 이벤트
            MjDataGridPrintContent param = new MjDataGridPrintContent();
            // The header shows the office name, the deal and plan dates and the customer text, all
            // taken from the current controls, so unsaved edits in those controls are printed as
            // they appear.
            param.Header.Title = Properties.Resources.Str04991 + GVar.LoginUser.OfficeName;
            param.Header.LeftText += Properties.Resources.Str01466 + " " + dtpDealDate.Text;
            param.Header.LeftText += Properties.Resources.Str01487 + " " + dtpPlandate.Text;
            param.Header.LeftText += "          ";
            param.Header.CenterText += Properties.Resources.Str00032 + " " + fbCustomer.Text;                        
            param.IsLandscape = true;

            dataGrid1.PrintDialog(param, false, null, true);
        }

        private void btnMultiPrint_Click(object sender, RoutedEventArgs e)
        {
            // The grid layout is saved before the multi-print window opens. If that window is
            // already open, it is reinitialised with the current deal date instead of a new one
            // being created.
            dataGrid1.MjSaveLayout();

            Window existWindow = ControlsUtil.GetExistWindow(typeof(ASListMultiPrintWindow));

            ASListMultiPrintWindow.Params parms = new ASListMultiPrintWindow.Params();
            parms.Date1 = dtpDealDate.DateText;

            if (existWindow == null)
            {
                existWindow = new ASListMultiPrintWindow(parms);
                existWindow.Show();
            }
            else
            {
                (existWindow as ASListMultiPrintWindow).SetInitWindow(parms);
                existWindow.Show();
                existWindow.Focus();
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null); // 데이터셋 엑셀저장 버튼
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            // Row insertion obeys the same edit checks as cell edits. AddNewRow is passed in so
            // the inserted row gets the same defaults as the trailing blank row.
            if (!CheckEditable(false)) return;
            m_dbDet.InsertEmptyRow(m_dtTableDet, dataGrid1, AddNewRow, IsTabStopColumn);
        }
        #endregion

        #region ==================== 유틸 ====================

        #region ---------- Get Key, Editable 여부 ----------

        /// <summary>
        /// 행의 키 값을 반환한다.
        /// </summary>
        /// <param name="_rowHandle"></param>
        /// <returns></returns>
        private string GetRowKey(int _rowHandle)
        {
            // Negative handles return null here because they do not map to a data row. Otherwise
            // the detail key field of the bound DataRowView is returned as text.
            if (_rowHandle < 0) return null;
            return ((System.Data.DataRowView)dataGrid1.GetRow(_rowHandle)).Row[m_dbDet.KeyField2].ToString();
        }

        /// <summary>
        /// 편집, 삭제 등 변경 가능여부
        /// </summary>
        /// <param name="_isDeleteAction">수정(삭제액션 제외), 삭제여부</param>
        /// <returns></returns>
        private bool CheckEditable(bool _isDeleteAction)
        {
            // The authority checked depends on the slip. A new slip needs INPUT even for deletes,
            // while a saved slip needs DEL for deletes and EDIT for other changes. For example,
            // deleting rows from a saved master checks DEL but not EDIT. The read-only and
            // closed-data checks then apply in every case.
            if (m_isNewMaster)
            {
                if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true)) return false; //저장
            }
            else if(_isDeleteAction)
            {
                if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true)) return false; //삭제
            }
            else
            {
                if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.EDIT, false, true, true)) return false; //수정
            }

            if(m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04063);
                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            return true;
        }
        #endregion

        #region ---------- 신규전표 초기화 & 화면 Refresh ----------
        /// <summary>
        /// 신규전표 초기화
        /// </summary>
        private bool DoNewSlip()
        {
            // 입력권한이 없으면 입력 버튼 비활성화
            SetReadOnlyAuth(!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, false, true));

            // ClearScreen must come first because it uses the current MasterIndex to delete an
            // empty saved master before NewMaster resets the index and the row.
            ClearScreen(); // 화면 초기화
            NewMaster(0); // 마스터 초기화
            if (!RefreshMaster(false)) return false; // 마스터 갱신

            DoFirstFocus();
            return true;
        }
        #endregion

        #region ---------- Table Refresh ----------
        /// <summary>
        /// 데이터 테이블 Refresh
        /// </summary>
        public bool RefreshDataTable(int _masterIndex)
        {
            // Only loading an existing master re-evaluates read-only state, based on EDIT
            // authority. Loading with -1 keeps whatever state the screen already had.
            if (_masterIndex != -1)
            {
                // 수정권한이 없으면 입력불가에 대한 읽기 권한 설정
                SetReadOnlyAuth(!GVar.Auth.GetValue(GetType().Name,AuthorityType.EDIT,false,true));
            }

            // ClearScreen works on the previous master, deleting it when empty and setting
            // MasterIndex to -1, before the new index is assigned.
            ClearScreen();
            MasterIndex = _masterIndex;
            if (!LoadMaster()) return false; // 마스터
            if (!RefreshMaster(false)) return false; // 마스터 갱신
            if (!RefreshSheet()) return false; // 디테일 갱신

            return true;
        }

        /// <summary>
        /// 마스터를 로드한다. (값이 있으면 MasterMode로 변경)
        /// </summary>
        /// <returns></returns>
        private bool LoadMaster()
        {
            #region ==================== 쿼리 ==================== 마스터 로드
            // All four joins are inner joins. A master whose updater, creator, charge employee or
            // customer code has no matching row returns no row and is reported as not found below.
            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb.Append(", e3.name AS charge_name");
            sb.Append(", c.comp_name, c.faxno, c.telno"); //거래처명//거래처팩스번호,거래처전화번호
            sb.AppendFormat(" from {0} s", MST_TABLE_NAME);
            sb.Append(" inner join employees e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees e2 on s.data_creator=e2.code");
            sb.Append(" inner join employees e3 on s.charge_code=e3.code");
            sb.Append(" inner join customers c on s.ccode=c.code");

            sb.AppendFormat(" where s.midx={0}", MasterIndex);

            string query = sb.ToString();
            #endregion

            // The previous master table is disposed and the row reference dropped before
            // reloading, so m_dtRowMst never points into a disposed table.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            
            m_dtTableMst = GVar.Db.GetDataTable(query, true, false);
            // A null table means the query itself failed, and the caller closes or aborts.
            if (m_dtTableMst == null) return false;


            if (MasterIndex == -1)
            {
                NewMaster(0);
            }                           
            else
            {
                // An existing master turns off new-slip mode before its row is checked. An empty
                // result shows the message with the index and makes RefreshDataTable fail.
                m_isNewMaster = false;
                if (m_dtTableMst.Rows.Count == 0)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, MasterIndex));
                    return false;
                }

                m_dtRowMst = m_dtTableMst.Rows[0];  
            }
            return true;
        }

        /// <summary>
        /// 신규 마스터 생성하여 메인그리드에 갱신한다.
        /// </summary>
        /// <param name="_ccode"></param>
        private void NewMaster(int _ccode=0)
        {
            // Sets today's dates, the login office and the creator and updater fields, then calls
            // AcceptChanges. The row therefore starts Unchanged, and only values that
            // AssignMasterData or later handlers really alter become changes.
            m_isNewMaster = true;
            if (MasterIndex != -1) MasterIndex = -1;

            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            m_dtRowMst["dealdate"] = DateTime.Today;
            m_dtRowMst["plandate"] = DateTime.Today;  //예정날자
            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            m_dtRowMst["input_type"] = DataInputPath.BASIC;
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;                
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;            
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// 디테일 로드
        /// </summary>
        /// <returns></returns>
        private bool RefreshSheet()
        {
            // For a new slip with an existing table the rows are only cleared, so the grid stays
            // bound to the same DataTable. On first load the table is still null, so the query
            // runs with -1 and its result provides the detail schema.
            if (MasterIndex == -1 && m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }
            else
            {
                #region ==================== 쿼리 ====================
                StringBuilder sb = new StringBuilder();
                sb.Append(GetSqlSelect()); //SELECT 재활용
                sb.AppendFormat(" where a.midx={0}", MasterIndex);
                sb.Append(" order by a.seq");
                
                string query = sb.ToString();
                #endregion

                if (m_dtTableDet != null)
                {
                    m_dtTableDet.Dispose();
                }
               
                // The previous table is disposed and replaced. The grid is rebound to the new
                // table, and the primary key on KeyField2 is set for later Find and DataRowDelete
                // calls.
                m_dtTableDet = GVar.Db.GetDataTable(query, true, false);
                if (m_dtTableDet == null) return false;
                GVar.Db.CreateTablePrimaryKey(m_dtTableDet, m_dbDet.KeyField2);

                dataGrid1.ItemsSource = m_dtTableDet;
            }

            // A new slip gets no blank row here. fbCustomer_AfterFind adds the first one once a
            // customer is chosen.
            if (MasterIndex == -1) return true;

            // For a saved master a blank input row is appended after the loaded rows, and the
            // cursor is placed on its first tab-stop column so typing can continue at the end.
            AddNewRow();
            tableView1.MoveLastRow();
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
            return true;
        }

        /// <summary>
        /// This is the shared detail SELECT with the detail alias a; callers append their own
        /// WHERE. It joins through the master to the customer and to product_m, and because these
        /// are inner joins, detail rows without a matching product or customer are not returned.
        /// </summary>
        public string GetSqlSelect()
        {
            #region ==================== 쿼리 ====================
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty"); // 팔레트, 박스입수
            sb.Append(", p.unit");
            sb.Append(", c.comp_name");

            sb.AppendFormat(" from {0} AS a", DET_TABLE_NAME);
            sb.AppendFormat(" inner join {0} AS m ON a.midx = m.midx", MST_TABLE_NAME);
            sb.Append(" inner join customers AS c ON m.ccode = c.code");
            sb.Append(" inner join product_m AS p on a.pcode=p.code");
            
            return sb.ToString();
            #endregion
        }

        /// <summary>
        /// Row를 수정하였을때 Refresh
        /// </summary>
        private void RefreshSheetRow(int _seq)
        {
            #region ==================== 쿼리 ==================== 디테일 Row 로드
            // Reloads one detail row by master index and seq and overwrites the matching row in
            // m_dtTableDet. Nothing happens when the query fails or finds no row.
            StringBuilder sb = new StringBuilder();
            sb.Append(GetSqlSelect());
            sb.AppendFormat(" WHERE a.midx={0} AND a.seq={1}", MasterIndex, _seq);
            string query = sb.ToString();
            #endregion

            DataTable _dt = GVar.Db.GetDataTable(query, true, false);
            if (_dt == null || _dt.Rows.Count == 0) return;

            GVar.Db.DataRowOverwrite(_dt.Rows[0], m_dtTableDet);
        }

        /// <summary>
        /// 마스터를 화면에 갱신한다.
        /// </summary>
        private bool RefreshMaster(bool _isInserted)
        {
            // The flag is cleared in finally, so an exception while filling controls cannot leave
            // the change handlers permanently muted.
            m_isRefreshMaster = true; // 갱신 플래그 설정

            try
            {
                // After an insert, only the new midx and the customer name on the first detail row
                // are refreshed, and the method returns. For example, InsertMaster calls
                // RefreshMaster(true), so txtMidx shows the new midx while the date and customer
                // controls keep what the user already entered.
                if (_isInserted || MasterIndex > 0)
                {
                    txtMidx.Text = m_dtRowMst["midx"].ToString();
                    if (m_dtRowCust != null) m_dtTableDet.Rows[0]["comp_name"] = m_dtRowCust["comp_name"];
                    if (_isInserted) return true;
                }

                dtpDealDate.DateTime = (DateTime)m_dtRowMst["dealdate"];
                dtpPlandate.DateTime = (DateTime)m_dtRowMst["plandate"];

                int ccode = (int)m_dtRowMst["ccode"];
                // The customer is requeried only when the master's ccode is positive and differs
                // from the code already in fbCustomer. Reloading the same customer therefore does
                // not run the customer query again.
                if (ccode > 0 && ccode != fbCustomer.GetCodeToInt())
                {
                    RefreshCustomerInfo(ccode);
                    fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                }

                // The charge employee comes from the master row only for a saved master.
                // RefreshCustomerInfo does not set fbEmployee while this refresh is running, so
                // for a new slip that box stays empty at this point.
                if (MasterIndex > 0)
                {
                    fbEmployee.SetTextCode(m_dtRowMst["charge_code"], m_dtRowMst["charge_name"]);
                }
                txtRemarks.Text = m_dtRowMst["remarks"].ToString();  

                // 마감 관련 화면설정
                if (DateTime.Compare(dtpDealDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    m_isClosedData = true; 
                    lblClosingCaption.Visibility = Visibility.Visible;
                    SetInputEnabled(false);
                }                   
               
                return true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }
            finally
            {
                m_isRefreshMaster = false;
            }
        }

        /// <summary>
        /// 마감 관련 화면설정
        /// </summary>
        /// <param name="_isEnabled"></param>
        private void SetInputEnabled(bool _isEnabled)
        {
            // Disables the master panel and grid editing together. The closing logic and the
            // read-only authority both use it, and ClearScreen re-enables it only when the slip
            // was closed.
            panelMaster.IsEnabled = _isEnabled;
            tableView1.AllowEditing = _isEnabled;
        }

        private void ClearScreen()
        {
            // Like Window_Closing, a saved master with no detail rows besides the blank one is
            // deleted before the screen is reset. This step requires m_dtTableDet to exist
            // whenever MasterIndex is not -1.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet.Rows.Count <= 1) m_dbMst.DeleteEmptyMaster(MasterIndex);
                MasterIndex = -1;
            }

            txtMidx.Text = string.Empty;

            dtpDealDate.ToDay();
            dtpPlandate.ToDay();
            fbCustomer.Text = string.Empty;
            ClearCustomerInfo();
            
            txtRemarks.Text = string.Empty;
            // The closing state is undone only if it was set, so a read-only state set through
            // SetReadOnlyAuth is not re-enabled here.
            if (m_isClosedData)
            {
                m_isClosedData = false;
                lblClosingCaption.Visibility = Visibility.Collapsed;
                SetInputEnabled(true);
            }            

            // Detail rows are cleared but the table is kept, so the grid binding survives for the
            // next slip.
            if (m_dtTableDet != null) m_dtTableDet.Clear();
        }

        
        private void RefreshCustomerInfo(int _customerCode)
        {
            // Customer fields are cleared first. A non-positive code leaves the customer part
            // empty and m_dtRowCust null.
            ClearCustomerInfo();
            if (_customerCode <= 0) return;

            #region ==================== 쿼리 ====================
            StringBuilder sb = new StringBuilder();
            sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, c.limit_amt_off_yn");
            sb.Append(" , c.comp_name");  //디테일에 거래처가 필요해서 코드 추가 
            // The price_no, dcrate and cur_baln aliases map to buy_* columns and cur_arrear in BUY
            // mode, and to sale_* columns and cur_recvbl otherwise, so later readers use one set
            // of names in both modes.
            if (m_bizMode == BizMode.BUY) sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
            else sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            sb.Append(", e1.name AS charge_name");
            // The han_deposit_amt column is selected only when the AddonHanForYu option is on, so
            // code reading it must check the same option.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                sb.Append(", c.han_deposit_amt");
            }
            sb.Append(" from customers c");
            sb.Append(" inner join employees e1 on c.charge_code = e1.code");
            sb.AppendFormat(" where c.code = {0}", _customerCode);

            string query = sb.ToString();
            #endregion

            DataTable _dt = GVar.Db.GetDataTable(query, true, false);
            if (_dt == null) return;

            // The first row of the result becomes the current customer and fills the contact
            // fields.
            m_dtRowCust = _dt.Rows[0];

            txtCeoName.Text = m_dtRowCust["ceo_name"].ToString();
            txtTelNo1.Text = m_dtRowCust["telno"].ToString();
            txtHpNo.Text = m_dtRowCust["hpno"].ToString();
            txtFaxNo.Text = m_dtRowCust["faxno"].ToString();
            // The customer's own charge employee is copied into fbEmployee only for an interactive
            // customer choice, not while RefreshMaster is displaying a stored master.
            if (!m_isRefreshMaster) fbEmployee.SetTextCode(m_dtRowCust["charge_code"], m_dtRowCust["charge_name"]);

            EnabledCustomerInfo(true);           
        }

        
        private void ClearCustomerInfo()
        {
            // Also disables the employee box and resets the totals, so choosing or clearing a
            // customer always starts from zero totals until AddSumGridSale or RefreshSumGridAll
            // runs.
            EnabledCustomerInfo(false);
            m_dtRowCust = null;

            txtCeoName.Text = string.Empty;
            txtTelNo1.Text = string.Empty;
            txtHpNo.Text = string.Empty;
            txtFaxNo.Text = string.Empty;
            fbEmployee.Text = string.Empty;            

            Array.Clear(m_total, 0, m_total.Length);
            DisplayTotal();
        }

        /// <summary>
        /// 합계 표시
        /// </summary>
        private void DisplayTotal()
        {
            // The format adds thousands separators and up to five decimals with no trailing zeros.
            // For example 1234567.5 shows as "1,234,567.5" and 0 shows as "0".
            txtTotAmt.Content = String.Format("{0:#,##0.#####}", m_total[0]);
        }

        private void EnabledCustomerInfo(bool _isEnabled)
        {
            fbEmployee.IsEnabled = _isEnabled;
        }
        #endregion

        #region ---------- UI Control Event 및 관련 ----------

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ) return;

            // A change is assumed when no customer is loaded, or when the loaded customer's code
            // differs from the chosen one.
            bool isCustomerChanged = false;
            if (m_dtRowCust == null || (int)m_dtRowCust["code"] != fbCustomer.GetCodeToInt() )
            {
                isCustomerChanged = true;
            }
            
           
            if (MasterIndex != -1)
            {
                    // With the "거래처변경시_새전표" option on (the default), choosing the same customer
                    // reloads the slip. Choosing another customer starts a new slip and puts the
                    // chosen customer back into the box, so control then reaches the MasterIndex
                    // == -1 branch below. With the option off, only a changed ccode is written to
                    // the saved master.
                    if (m_cfgForm.GetValue("거래처변경시_새전표", "True") == "True")
                    {
                        if (!isCustomerChanged)
                        {
                            RefreshDataTable(MasterIndex); // 같은 거래처 선택시엔 화면을 재갱신한다.
                            return;
                        }
                        else
                        {
                            int ccode = fbCustomer.GetCodeToInt();
                            string cname = fbCustomer.Text;

                            ControlsUtil.PerformClick(btnNew);
                            fbCustomer.SetTextCode(ccode, cname);
                        }
                    }
                    else //거래처코드가 바뀐경우만 쿼리문 실행 >> UpdateMaster
                    {
                        if (!TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt())) return; // 변경된 값 없으면 미진행
                        UpdateMaster("ccode"); // 마스터 갱신
                    }
            }

            if (MasterIndex == -1)
            {
                // For a new slip the customer is loaded, and a customer flagged tradestop_yn for
                // whom CustomersTable.IsSaleStopYn also returns true sends the screen back to an
                // empty new slip with focus on the customer box.
                RefreshCustomerInfo(fbCustomer.GetCodeToInt());
                if ((bool)m_dtRowCust["tradestop_yn"] && CustomersTable.IsSaleStopYn(fbCustomer.Text, true))
                {
                    ControlsUtil.PerformClick(btnNew);
                    fbCustomer.Focus();
                    return;
                }

                // The first blank detail row is added only when the table is empty, so choosing a
                // customer again does not stack blank rows.
                if (m_dtTableDet.Rows.Count == 0)
                {
                    AddNewRow();
                    tableView1.MoveLastRow();
                    dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                    dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                }
            }
        }
        
        private void fbEmployee_AfterFind(object sender, bool succ)
        {
            // Employee changes are ignored until a customer is chosen. They are written only for a
            // saved master and only when the charge_code value actually changes.
            if (!succ || fbCustomer.Code == string.Empty) return;

            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "charge_code", fbEmployee.GetCodeToInt())) return; // 변경된 값 없으면 미진행
                UpdateMaster("charge_code");
            }
            
        }

        /// <summary>
        /// 합계를 더한다
        /// </summary>
        private void AddSumGridSale()
        {
            double[] addValue = new double[m_total.Length];
            // The blank last row is excluded, so details exist only above one row. For example,
            // rows with cost 100 and 250 plus the blank row give {350, 2}.
            if (m_dtTableDet.Rows.Count > 1)
            {
                addValue[0] = (double)m_dtTableDet.Compute("SUM(cost)", string.Empty);
                addValue[1] = (m_dtTableDet.Rows.Count - 1);
            }

            double[] calc = new double[addValue.Length];
            bool isChanged = false;
            // Each slot whose new value differs is copied into m_total. The label is redrawn only
            // if at least one slot changed.
            for (int i = 0; i < addValue.Length; i++)
            {
                calc[i] = addValue[i] - m_total[i];
                if (calc[i] != 0)
                {
                    isChanged = true;
                    m_total[i] = addValue[i];
                }
            }
            if (!isChanged) return;

            DisplayTotal();
        }

        /// <summary>
        /// 전체 합계를 새로 계산한다.
        /// </summary>
        /// <param name="_customerCode"></param>
        private void RefreshSumGridAll(int _customerCode)
        {
            // Non-positive customer codes are ignored, and an unsaved slip only has its totals
            // zeroed without a redraw. Otherwise the sums of this master's details for that
            // customer are read from the database, and exceptions go to GMod.ExceptionCommon.
            if (_customerCode <= 0) return;

            try
            {
                if (MasterIndex == -1)
                {
                    Array.Clear(m_total, 0, m_total.Length);
                    return;
                }

                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT SUM(d.qty) AS sum_qty, SUM(d.sup_amt) AS sum_sup, SUM(d.vat) AS sum_vat, SUM(d.dc) AS sum_dc, SUM(d.tot_amt) AS sum_tot");
                sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
                sb.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);
                sb.AppendFormat(" WHERE m.ccode = {0}", _customerCode);
                sb.AppendFormat(" AND m.midx = {0}", MasterIndex);

                string selectQuery = sb.ToString();
                DataRow _drSum = GVar.Db.GetDataRow(selectQuery);

                string[] colName = new string[] { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
                for (int i = 0; i < colName.Length; i++)
                {
                    string columnName = colName[i];
                    m_total[i] = _drSum[columnName] == DBNull.Value ? 0 : (double)_drSum[columnName];
                }
                
                DisplayTotal();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
            
        }
        #endregion

        #region ---------- 마스터 저장 ----------

        /// <summary>
        /// 마스터를 저장한다.
        /// </summary>
        /// <returns></returns>
        private bool InsertMaster()
        {
            // Inserting is refused for read-only users and closed slips before any values are
            // copied from the controls.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // The master row receives the current control values, and the table helper validates
            // the row. Its own error message is shown when it has one, and a generic message
            // otherwise.
            if (!AssignMasterData()) return false; // 변경 없음

            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }
            // The insert fills midx in m_dtRowMst, which becomes MasterIndex. RefreshMaster(true)
            // shows it, and the first detail row, created while MasterIndex was -1, is given the
            // real midx before the caller inserts it.
            if (!m_dbMst.InsertRow(m_dtRowMst, true)) return false;

            MasterIndex = (int)m_dtRowMst["midx"];
            RefreshMaster(true);
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;

            return true;
        }

        private bool AssignMasterData()
        {
            // ChangedAssign writes only values that differ. txtRemarks is marked unmodified so its
            // LostKeyboardFocus handler does not send the same remarks again. Returns true
            // unconditionally.
            TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpDealDate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "plandate", dtpPlandate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt());
            TableBase.ChangedAssign(m_dtRowMst, "charge_code", fbEmployee.GetCodeToInt());
            TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text);
            txtRemarks.IsModified = false;

            return true;
        }

        /// <summary>
        /// 마스터 수정한다.
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool UpdateMaster(string _fieldName)
        {
            // The updater code and name are stamped on the row, and only the named field is then
            // sent through UpdateField. For "data_updated", a timestamp equal to the stored one
            // counts as success with nothing written.
            if (!CheckEditable(false)) return false;

            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            if (_fieldName == "data_updated")
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now)) return true; 
            }

            if (!m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }
            if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName, true))
            {
                return false;
            }

            return true;
        }

        private bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field)
        {
            // Acts only for a saved master, a text box the user modified, and no refresh in
            // progress. If the update fails, the box is reset from the row's Original version, so
            // the screen matches the stored value.
            if (MasterIndex != -1 && _txtBox.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Text)) return true;

                if (!UpdateMaster(_field))
                {
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    return false;
                }
                _txtBox.IsModified = false;
            }
            return true;
        }

        private void dtpDealDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Changes made by RefreshMaster are ignored.
            if (m_isRefreshMaster) return;

            // A date on or before the closing date is refused. The handler is detached while the
            // old value is restored, so the restore does not re-enter this method and show the
            // message again.
            if (DateTime.Compare(dtpDealDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04071, GVar.ConfigDB.LastClosingDate));
                dtpDealDate.EditValueChanged -= this.dtpDealDate_EditValueChanged;
                dtpDealDate.DateTime = (DateTime)e.OldValue;
                dtpDealDate.EditValueChanged += this.dtpDealDate_EditValueChanged;
                return;
            }

            // For a saved master a changed date is written immediately. A new slip picks the date
            // up later through AssignMasterData in InsertMaster.
            if (MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpDealDate.DateTime)) return;
                UpdateMaster("dealdate");
            }
        }

        private void dtpPlandate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Works like the deal date handler but has no closing-date check.
            if (m_isRefreshMaster) return;

            if (MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "plandate", dtpPlandate.DateTime)) return;
                UpdateMaster("plandate");
            }
        }

        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Remarks are saved when focus leaves the box, not on every keystroke.
            UpdateMasterCommonTextBox(txtRemarks, "remarks");
        }
        #endregion

        #region ---------- Sheet 사용자 이벤트 ----------

        /// <summary>
        /// Row를 삭제한다.
        /// </summary>
        /// <param name="_isAllDelete"></param>
        /// <returns></returns>
        private int DeleteDetail(bool _isAllDelete)
        {
            // Nothing can be deleted from an unsaved slip or from a table that has only its blank
            // row. SelectRowsToDelete decides the target rows (all rows when _isAllDelete) before
            // authority and confirmation are checked.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) return 0; 
         
            bool hasSelectedRow;
            if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTableDet, out hasSelectedRow, _isAllDelete, m_dbDet.KeyField2)) return 0;
            if (!CheckEditable(true)) return 0;

            string dlgTitle, dlgMessage;
            if (!_isAllDelete)
            {
                dlgTitle = Properties.Resources.Str02600;
                dlgMessage = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            }
            else
            {
                dlgTitle = Properties.Resources.Str00003;
                dlgMessage = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            // On "No", a selection that SelectRowsToDelete created is removed, so the grid returns
            // to its earlier state.
            if (MsgBox.ShowYesNo(dlgMessage, dlgTitle, false) == MessageBoxResult.No)
            {
                if (hasSelectedRow) dataGrid1.UnselectAll();
                return 0; // 삭제 미진행
            }

            // Blank rows are removed from the selection first, and the keys are then copied out,
            // because deleting rows from the table changes SelectedItems during the loop.
            m_dbDet.DeleteSelectedEmptyRows(m_dtTableDet,dataGrid1);

            string[] dKeys = new string[dataGrid1.SelectedItems.Count];
            int selidx = 0;
            
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                dKeys[selidx++] = row[m_dbDet.KeyField2].ToString();
            }

            ProgressDialog pd = null; //둘이상 행선택시 진행창 생성
            if (dKeys.Length > 1)
            {
                pd = new ProgressDialog();
                pd.Show(Owner, Properties.Resources.Str04026, dKeys.Length);
            }

            int count = 0;
            // Rows are deleted one at a time. The first failed validation or delete closes the
            // progress dialog and returns the number already deleted, so earlier deletions stay
            // done.
            for (int i = 0; i < dKeys.Length; i++)
            {
                if (!m_dbDet.IsValidDelete(MasterIndex.ToString(), dKeys[i]))
                {
                    if (pd != null) pd.Close();
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);
                    return count;
                }
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), dKeys[i]))
                {
                    if (pd != null) pd.Close();
                    return count;
                }
                count++;

                GVar.Db.DataRowDelete(m_dtTableDet, dKeys[i]);

                if (pd != null)
                {
                    pd.Increase();
                }                    

            }
            if (pd != null) pd.Close();

            // 최종삭제 목록에 -1 Key가 잔류되어있으면 대비해서 삭제 실행
            if (m_dtTableDet.Rows.Count == 2)
            {
                // When exactly two rows remain and the first still has a negative (never saved)
                // key, that unsaved row is removed from the table as well.
                int firstKey = (int)m_dtTableDet.Rows[0][m_dbDet.KeyField2];
                if (firstKey < 0) GVar.Db.DataRowDelete(m_dtTableDet, firstKey);
            }

            // Totals are recomputed only when something was actually deleted.
            if (count > 0)
            {
                AddSumGridSale();
            }

            return count;
        }

        /// <summary>
        /// 선택된 디테일 행을 확인 없이 삭제한다.
        /// </summary>
        private int DeleteDetail2()
        {
            // Deletes the selected rows without authority checks, confirmation, delete validation
            // or blank-row removal. Like DeleteDetail, it stops at the first failed delete and
            // returns the count so far.
            string[] dKeys = new string[dataGrid1.SelectedItems.Count];
            int selidx = 0;
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                dKeys[selidx++] = row[m_dbDet.KeyField2].ToString();
            }

            ProgressDialog pd = null;
            if (dKeys.Length > 1)
            {
                pd = new ProgressDialog();
                pd.Show(Owner, Properties.Resources.Str04287, dKeys.Length);
            }

            int count = 0;
            for (int i = 0; i < dKeys.Length; i++)
            {
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), dKeys[i])) return count;
                count++;
                GVar.Db.DataRowDelete(m_dtTableDet, dKeys[i]);
                if (pd != null) pd.Increase();
            }
            if (pd != null) pd.Close();

            if (count > 0) AddSumGridSale();
            return count;
        }

        
        private DataRow AddNewRow(int _insertPos = -1)
        {
            // An _insertPos of -1 appends at the end, and any other value inserts at that list
            // index. midx is the current MasterIndex, which is -1 on a new slip until InsertMaster
            // patches the first row.
            DataRow row = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);
            row["midx"] = MasterIndex;
            row["input_type"] = DataInputPath.BASIC;
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;
            // Cost starts as DBNull so the blank row shows an empty cell. CellValueChanged sets an
            // empty cost to 0 before inserting.
            row["cost"] = DBNull.Value;

            return row;
        }

        #endregion

        #region ---------- Sheet 셀 편집 이벤트 ----------
        /// <summary>
        /// Enter Trick
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter, while an editor is open, in the columns that open a find window.
            if(e.Key != Key.Return) return; // 엔터일 경우만 진행한다
            if(dataGrid1.View.ActiveEditor == null) return; // 편집중일 경우만 진행한다
            if(!new[]{ "pname", "sname", "charge_name", "cust_buy_name"}.Contains(dataGrid1.CurrentColumn.FieldName)) return; // 찾기 기능이 있는 Column만 진행한다.

            string editVal = string.Empty;
            string beforeVal = string.Empty;

            if (dataGrid1.GetFocusedValue() != null) editVal = dataGrid1.GetFocusedValue().ToString();
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null) beforeVal = dataGrid1.View.ActiveEditor.EditValue.ToString();
            // When both the cell and the editor are empty, the editor value is set to 1 and then
            // back to empty. Enter on an empty finder cell therefore still leaves an edited value,
            // so the column's validation runs and the find window opens.
            if (editVal == string.Empty && beforeVal == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 상호 첫 글씨 입력 후 엔터로 빠져나올 때 상품찾기 화면 실행 
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView _rowView = (DataRowView)e.Row;
            int _listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // Saved rows have a positive key. Only unsaved rows allow picking several products,
            // and the loop in tableView1_CellValueChanged spreads that choice over new rows.
            bool isSelectedRow = ((int)_rowView[m_dbDet.KeyField2]) > 0;

            // Three find windows are possible. The "코파스상품검색창호출" PC option selects
            // ProductDalvazoFindWindow; otherwise the "상품검색창약식호출" option picks the informal
            // window, with the standard ProductFindWindow as the default. All three get the same
            // parameters, including barcode lookup and, when configured, the login user's store
            // house.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                parms.IsAllowMultiSelect = !isSelectedRow;
                parms.IsAllowProdAddNew = true;
                parms.Ccode = fbCustomer.GetCodeToInt();
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];

                parms.IsGetByBarCode = true;
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") parms.Scode = GVar.LoginUser.StoreHouseCode;

                if (GVar.ConfigDB.AddonProductSet)
                {
                    // With product sets enabled and ProductSetType 0, a saved row cannot take a
                    // product set. Multiple sets are allowed in BUY mode or when ProductSetType is
                    // 0.
                    parms.IsProdSetNoSelect = isSelectedRow && GVar.ConfigDB.ProductSetType == 0;
                    parms.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox dataFindProd = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFindProd, parms, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                parms.IsAllowMultiSelect = !isSelectedRow;
                parms.IsAllowProdAddNew = true;
                parms.Ccode = fbCustomer.GetCodeToInt();
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];

                parms.IsGetByBarCode = true;
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") parms.Scode = GVar.LoginUser.StoreHouseCode;

                if (GVar.ConfigDB.AddonProductSet)
                {
                    parms.IsProdSetNoSelect = isSelectedRow && GVar.ConfigDB.ProductSetType == 0;
                    parms.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox dataFindProd = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFindProd, parms, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                parms.IsAllowMultiSelect = !isSelectedRow;
                parms.IsAllowProdAddNew = true;
                parms.Ccode = fbCustomer.GetCodeToInt();
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];

                parms.IsGetByBarCode = true;
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") parms.Scode = GVar.LoginUser.StoreHouseCode;

                if (GVar.ConfigDB.AddonProductSet)
                {
                    parms.IsProdSetNoSelect = isSelectedRow && GVar.ConfigDB.ProductSetType == 0;
                    parms.IsProdSetMulti = m_bizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox dataFindProd = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFindProd, parms, Window.GetWindow(this));
            }

            //혹시 선택항목으로 잘못 들어갔을 경우 x(엑스) 눌렀을 경우 처리
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // Picking again on a saved row forces the change handler to run, even when the new
                // product has the same name as the old one.
                if (isSelectedRow)
                {
                    m_bForceCellValueChanged = true; //강제 이벤트 발생시킴
                }
                // A new row copies cname, ctel and comp_name from the row before the last one,
                // which is the last saved row when the blank row is last, so repeated entries keep
                // the same contact.
                if (!isSelectedRow && m_dtTableDet.Rows.Count >= 2)
                {
                    _rowView["cname"] = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 2]["cname"];
                    _rowView["ctel"] = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 2]["ctel"];
                    _rowView["comp_name"] = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 2]["comp_name"];
                }
                // The product name goes through the active editor, so the grid commits it as this
                // cell's value and raises tableView1_CellValueChanged.
                if(!InputProduct(_listindex, m_prodFindedTable.Rows[0], true))
                {
                    m_bForceCellValueChanged = false;
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                }
            }
            else
            {
                // A cancelled or empty search closes the editor. When Enter was pressed, the
                // cursor stays on this cell instead of moving on.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newVal = e.Value;
            DataRow dtRow = ((DataRowView)e.Row).Row;
            
            // A cleared cell gets the non-null default for its column type, both in the row and in
            // newVal, so the comparison and the stored value never hold DBNull.
            if(newVal == DBNull.Value)
            {
                newVal = GVar.Db.GetDbNotNullValue(m_dtTableDet.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = newVal;
            }

            // 변경내역 없음
            if ((e.OldValue == newVal || e.OldValue.Equals(newVal)) && !m_bForceCellValueChanged) return;
            m_bForceCellValueChanged = false;

            // Without edit rights the change is undone through RowRejectChanges, which also keeps
            // a blank row in place when the edited row was the unsaved one.
            if (!CheckEditable(false))
            {
                RowRejectChanges(dtRow, e.RowHandle); //권한 없는경우 롤백
                return;
            }

            int _listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            if (dtRow.RowState == DataRowState.Added)
            {
                // An unsaved row is inserted only when its product name changes, since other
                // columns on a blank row are just filled in. On a new slip the master is inserted
                // first. If that fails, the row is deleted and replaced by a new blank row.
                if (e.Column.FieldName != col_pname.FieldName) return; // 상품 찾아서 추가하기 전엔 진행하지 않음
                if (MasterIndex == -1 && !InsertMaster())
                {
                    dtRow.Delete();
                    AddNewRow();
                    return;
                }
                // 멀티로우 순환
                ProgressDialog pd = null;
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    pd = new ProgressDialog();
                    pd.Show(Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }

                int count = 0;
                int multiRowIndex = 0;
                DataRow multiDtRow = dtRow;
                // Each picked product becomes one detail row. Example: 3 products picked on the
                // blank row at list index 4 of 5 rows. Row 4 is inserted and a blank row appended
                // at 5, row 5 is filled with product 2, inserted and followed by 6, row 6 takes
                // product 3, is inserted and followed by 7, and the loop stops with the blank row
                // at 7.
                while (true)
                {
                    if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, multiDtRow))
                    {
                        if (m_dbDet.LastInvalidErrMessage != string.Empty)
                            MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        else
                            MessageBox.Show(Properties.Resources.Str03985);
                        // A validation failure puts the old value back into the changed cell of
                        // the current row and stops inserting further products.
                        multiDtRow[e.Column.FieldName] = e.OldValue;
                        break;
                    }
                    if (multiDtRow["cost"].ToString() == "") multiDtRow["cost"] = 0;

                    if (!m_dbDet.InsertRow(multiDtRow, m_dtRowMst, true, false)) break;
                    count++;
                    // When the current row is the last row, a blank row is appended. For a row in
                    // the middle (from btnRowInsert), a new row is inserted right after it only
                    // while products remain.
                    if(_listindex == m_dtTableDet.Rows.Count - 1) AddNewRow();
                    else if(multiRowIndex < m_prodFindedTable.Rows.Count-1) AddNewRow(_listindex + 1);

                    multiRowIndex++;
                    if (multiRowIndex >= m_prodFindedTable.Rows.Count) break;

                    _listindex++;
                    multiDtRow = m_dtTableDet.Rows[_listindex];

                    InputProduct(_listindex, m_prodFindedTable.Rows[multiRowIndex], false);

                    if (pd != null)
                    {
                        pd.Increase();
                    }
                }
                if (pd != null) pd.Close();

                if (count > 0)
                {
                    AddSumGridSale();
                }
            }
            else
            {
                // 혹시 수정 이벤트가 인식되지 않았으면 CommitChanges 실행
                if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
                {
                    dtRow.EndEdit();
                }

                // A failed update rolls the row back to its stored values.
                if (!UpdateDetail(dtRow, e.Column.FieldName, _listindex)) dtRow.RejectChanges();
            }

            // Every processed change stamps data_updated on a saved master.
            if (!m_isNewMaster)
                UpdateMaster("data_updated");
        }

        /// <summary>
        /// 저장하지 않는 항목에 대한 변경인 경우 수정취소한다.
        /// </summary>
        /// <param name="dtRow"></param>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            // RejectChanges removes an Added row from the table. A new blank row is therefore
            // created at the same list index, or appended (-1) when the rejected row was last, and
            // the cursor moves on.
            if(dtRow.RowState == DataRowState.Added)
            {
                int _listindex = dataGrid1.GetListIndexByRowHandle(_rowHandle);
                if (_listindex == m_dtTableDet.Rows.Count - 1) _listindex = -1;

                dtRow.RejectChanges();
                AddNewRow(_listindex);
                tableView1.MoveNextRow();
            }
            else
            {
                dtRow.RejectChanges();
            }
        }

        /// <summary>
        /// 디테일 행을 수정한다.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_fieldName"></param>
        /// <param name="_listindex"></param>
        /// <returns></returns>
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Read-only users and closed slips are refused here as well, since this method can be
            // reached after CheckEditable.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // The stored cost is captured before the edit, so totals are recomputed only when the
            // saved cost actually changed.
            double oldCost = (double)_dtRow["cost", DataRowVersion.Original];
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // A changed pnorm may switch the row to a different product code before validation and
            // saving.
            if (_fieldName == "pnorm")
            {
                CellValueChanged_Norm(_dtRow, _listindex);
            }

            if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, true, DataInputPath.NONE)) return false;

            if ((double)_dtRow["cost"] - oldCost != 0)
            {
                AddSumGridSale();
            }

            return true;
        }

        /// <summary>
        /// 규격을 입력할 경우 상품 명 을 기준으로 상품코드를 맞춰준다.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_listindex"></param>
        /// <returns></returns>
        private bool CellValueChanged_Norm(DataRow _dtRow, int _listindex)
        {
            //코파스 상품 차량상품인 경우 규격바꿔도 상품코드 그대로 사용
            int cpater_pcode = (int)_dtRow["pcode"];
            // A product code of 1 keeps its code whatever norm is entered, and a blank norm
            // changes nothing.
            if (cpater_pcode == 1) return true;

            string norm_para = _dtRow["pnorm"].ToString();
            if (string.IsNullOrWhiteSpace(norm_para)) return true;

            // The product code is looked up by name and the new norm. A result of 1 or the current
            // code leaves the row unchanged.
            int compf_pcode = ProductTable.GetPCodeByName(_dtRow["pname"].ToString(), 
                _dtRow["pnorm"].ToString(), GVar.Db);
            if (compf_pcode == 1 || compf_pcode == cpater_pcode) return true;


            // A find window of the configured kind is created only to take its SELECT text and is
            // closed again. The query, filtered to the matched code, gives the same columns the
            // interactive search would return.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(string.Empty);
                parms.Ccode = fbCustomer.GetCodeToInt();
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") parms.Scode = GVar.LoginUser.StoreHouseCode;

                ProductDalvazoFindWindow tmpwin = new ProductDalvazoFindWindow(parms);
                string query = tmpwin.GetSqlSelect();
                tmpwin.Close();

                query += string.Format(" WHERE a.code = {0}", compf_pcode);

                m_prodFindedTable = GVar.Db.GetDataTable(query);
            }

            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params(string.Empty);
                parms.Ccode = fbCustomer.GetCodeToInt();
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") parms.Scode = GVar.LoginUser.StoreHouseCode;

                ProductFindWindow tmpwin = new ProductFindWindow(parms);
                string query = tmpwin.GetSqlSelect();
                tmpwin.Close();

                query += string.Format(" WHERE a.code = {0}", compf_pcode);

                m_prodFindedTable = GVar.Db.GetDataTable(query);
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(string.Empty);
                parms.Ccode = fbCustomer.GetCodeToInt();
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") parms.Scode = GVar.LoginUser.StoreHouseCode;

                ProductInformalFindWindow tmpwin = new ProductInformalFindWindow(parms);
                string query = tmpwin.GetSqlSelect();
                tmpwin.Close();

                query += string.Format(" WHERE a.code = {0}", compf_pcode);

                m_prodFindedTable = GVar.Db.GetDataTable(query);
            }


            // The first matching product overwrites the row's product fields. Since
            // _isActiveEditor is false, pname is written straight to the row. Returns true whether
            // or not a product was found.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // Called with a list index, as the multi-row loop in CellValueChanged also does.
                InputProduct(_listindex, m_prodFindedTable.Rows[0], false);
            }
            else
            {
                return true;
            }

            return true;
        }

        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {
            // When only the blank row exists, focusing the grid opens its editor at once so typing
            // can start.
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count == 1 && tableView1.ActiveEditor == null)
            {
                tableView1.ShowEditor();
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Acts only on Enter-driven moves in a loaded screen. MoveNextCell raises this event
            // again, so the cursor keeps moving until it reaches a tab-stop column.
            if (!this.IsLoaded) return;
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) return;

            // TabStop 컬럼이 아니면 다음 셀로 이동
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                tableView1.MoveNextCell();
            }
        }

        /// <summary>
        /// TabStop 컬럼 여부
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            // Columns in the list stop Enter navigation, with two exceptions based on the focused
            // row. vat stops only when tax_type is 1, and box_qty stops only when packqty is
            // non-zero; a row with packqty 0 skips box_qty.
            if (m_gridTabStops == null) return true;

            bool isTabStop = m_gridTabStops.Contains(_fieldName);
            if (isTabStop)
            {
                if (_fieldName == "vat")
                {
                    DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
                    if (row["tax_type"] == DBNull.Value || Convert.ToSByte(row["tax_type"]) != 1) isTabStop = false;
                }
                else if (_fieldName == "box_qty")
                {
                    DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
                    if (row["packqty"] == DBNull.Value || (int)row["packqty"] == 0) isTabStop = false;
                }
            }
            return isTabStop;
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
        }
        #endregion   

        #region ---------- Sheet Util ----------

        /// <summary>
        /// 상품 정보를 입력한다.
        /// </summary>
        /// <param name="_listindex"></param>
        /// <param name="_prodFindedRow">입력할 상품정보</param>
        /// <param name="_isActiveEditor">액티브 편집행사용상품명일 경우는 true, 셀편집행일 경우는 false</param>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // The row is taken by list index, not by row handle. Product code, alternate codes,
            // barcode and norm are copied in, and a missing cust_buy_name becomes an empty string.
            // Returns true unconditionally.
            DataRow dtRow = m_dtTableDet.Rows[_listindex];
            int pcode = (int)_prodFindedRow["code"];

            dtRow["pcode"] = pcode;
            dtRow["pcode1"] = _prodFindedRow["code1"];
            dtRow["pcode2"] = _prodFindedRow["code2"];
            dtRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            // During cell validation the name must go through the active editor, because the
            // editor's value is what the grid commits when the edit ends. A direct write to the
            // row would be replaced by the editor's value.
            if (_isActiveEditor)
            {
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                dtRow["pname"] = _prodFindedRow["name"];
            }
            dtRow["pnorm"] = _prodFindedRow["norm"];
            dtRow["cust_buy_name"] = _prodFindedRow["cust_buy_name"] == DBNull.Value ? string.Empty : _prodFindedRow["cust_buy_name"];

            return true;
        }
      
        #endregion

        #endregion

        #region ==================== Event Hook Method ==================== 

        /// <summary>
        /// 화면 외부로부터 호출될 Handler
        /// </summary>
        /// <param name="_nidx"></param>
        /// <param name="_saveMode"></param>
        private void SaveWindowHandler(string _nidx, SaveMode _saveMode)
        {
            // The index arrives as text and is parsed. The save mode argument is not read.
            RefreshDataTable(int.Parse(_nidx));
        }
        #endregion

        #region ==================== 출고전표 변환 대비 ====================
        /// <summary>
        /// 마스터 가져가기
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_destDate"></param>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate)
        {
            // Fills a target master row from the current screen, marked as ORDER_EXPORT input,
            // then validates and inserts it. Returns the new midx, or -1 after showing the
            // validation message or when the insert fails.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = fbCustomer.GetCodeToInt();
            _dtRowMst["ocode"] = m_dtRowMst["ocode"];
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = txtRemarks.Text;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode; 

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return -1;
            }
            if (!_dbMst.InsertRow(_dtRowMst, true)) return -1;

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 디테일행 추가
        /// </summary>
        /// <param name="_saleSeq"></param>
        /// <param name="_dtRowSourceDet"></param>
        /// <param name="_dtRowSaleDet"></param>
        /// <param name="_dtRowSaleMst"></param>
        /// <param name="_dbSaleDet"></param>
        /// <param name="_qty"></param>
        /// <returns></returns>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, 
                                        DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _qty, int _scode)
        {
            // The listed columns are copied by name, so the source and target rows must both
            // contain every one of them. midx, seq, quantity and store code come from the
            // arguments, and the charge employee from fbEmployee.
            string[] columns1 = new string[] { "pcode", "pname", "pnorm", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "pce_qty", "remarks" };
            for(int i=0; i< columns1.Length; i++)
            {
                _dtRowSaleDet[columns1[i]] = _dtRowSourceDet[columns1[i]];
            }
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"]; //디테일에 상위마스터 코드가 n:1 로 저장 됨
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["scode"] = _scode;          
            _dtRowSaleDet["charge_code"] = fbEmployee.GetCodeToInt();
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(_dbSaleDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false)) return false;

            return true;
        } 
        #endregion

        #region ==================== 출고 선택전표 복사 대비 ====================
        /// <summary>
        /// 출고용 선택행 데이터테이블 추출
        /// </summary>
        /// <returns></returns>
        private DataTable CopySelectedRows()
        {
            DataTable _copyDt;
            // When every saved row is selected, the whole table is copied and its last row, the
            // blank row, is dropped. Otherwise an empty clone gets each selected row, found by
            // primary key, in the grid's sorted selection order.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                _copyDt = m_dtTableDet.Copy();
                _copyDt.Rows.RemoveAt(_copyDt.Rows.Count - 1);
            }
            else
            {
                _copyDt = m_dtTableDet.Clone();
                foreach (DataRowView row in dataGrid1.SortedSelectedItems)
                {
                    _copyDt.ImportRow(m_dtTableDet.Rows.Find(row[m_dbDet.KeyField2]));
                }
            }
            return _copyDt;
        }

        /// <summary>
        /// 유효성 검사
        /// </summary>
        /// <param name="_title"></param>
        /// <returns></returns>
        private bool IsValidSelectedEdit(string _title)
        {
            // Blank rows are removed before counting, and an unsaved slip or one with too few rows
            // is refused.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                return false;
            }

            if (!CheckEditable(false)) return false;

            // The last list row is the blank input row. A selection made of that row alone is
            // refused, and in any other selection it is unselected before the caller works on the
            // rows.
            int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == newRowHandle)
            {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                return false;
            }

            dataGrid1.UnselectItem(newRowHandle);
            return true;
        } 
        #endregion


        /// <summary>
        /// Built in InitControls to find BUY customers of the login user's office. Its search text
        /// is replaced on each validation.
        /// </summary>
        private CustomersFindWindow.Params m_cust_buy_parm;
        private void col_cust_buy_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The typed text starts a modal customer search. A cancelled dialog or an empty result
            // closes the editor and keeps the cursor on the cell when Enter was pressed, while a
            // result puts the customer's comp_name into the editor for the grid to commit.
            m_cust_buy_parm.FindText = e.Value == null ? string.Empty : e.Value.ToString();
            
            CustomersFindWindow findWindow = new CustomersFindWindow(m_cust_buy_parm);
            if (findWindow.ShowDialog() == false)
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
                return;
            }
            DataRow _rtnRow = findWindow.GetResultRow();

            if (_rtnRow == null)
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
                return;
            }
            dataGrid1.View.ActiveEditor.EditValue = _rtnRow["comp_name"].ToString();
        }
    }
}
