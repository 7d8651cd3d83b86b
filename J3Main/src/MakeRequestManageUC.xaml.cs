/*
 * Edits one production-request slip: a master row in makerequest_m and its detail rows in
 * makerequest_d, with the details shown in a DevExpress grid. Loading runs LoadMaster,
 * RefreshMaster and RefreshSheet in that order. Each change to a header field or grid cell is
 * written to the database at once; there is no separate save step. A new slip exists only in
 * memory, with MasterIndex -1, until a product is entered in the grid, when InsertMaster creates
 * the master and MasterIndex becomes the new midx. The grid keeps one blank entry row at its end,
 * so a detail count of one or less means no saved details, and such a master is deleted when the
 * slip is cleared or the window closes. Lack of input authority and a confirmed slip both make the
 * screen read-only, and m_isRefreshMaster stops change handlers from writing back while the screen
 * is being filled.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MjLib;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using System.ComponentModel;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using System.Threading;

// 생산 의뢰서 화면
namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class MakeRequestManageUC : MdiChildCommon
    {
        #region Declares

        /// <summary>
        /// Table names used in the SQL built in this class; assigned once in the constructor.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

        /// <summary>
        /// 데이타베이스 객체 (after LoadCommon())
        /// </summary>
        private MakeRequestMstTable m_dbMst;
        /// <summary>
        /// Detail-table helper; it supplies new rows, the row key field KeyField2, insert
        /// positions, and the insert, update and delete calls for detail rows.
        /// </summary>
        private MakeRequestDetTable m_dbDet;

        /// <summary>
        /// Result of the master query in LoadMaster. It is loaded even for a new slip, so that
        /// NewMaster can build a row with the same columns from it.
        /// </summary>
        private DataTable m_dtTableMst;
        /// <summary>
        /// Detail rows bound to dataGrid1. The last row is the blank entry row, which is why many
        /// checks compare Rows.Count with 1 or stop at Rows.Count - 1.
        /// </summary>
        private DataTable m_dtTableDet;
        /// <summary>
        /// Rows picked in the last product finder, set only in GridColumn_Pname_Validate. Its first
        /// row fills the edited cell, and tableView1_CellValueChanged uses the remaining rows to
        /// add one detail row each.
        /// </summary>
        private DataTable m_prodFindedTable;
        private DataRow m_dtRowMst;     // 상품 마스터
        /// <summary>
        /// Customer row loaded by RefreshCustomerInfo, or null after ClearCustomerInfo or when no
        /// customer was found.
        /// </summary>
        private DataRow m_dtRowCust;

        /// <summary>
        /// Per-user form settings; m_cfgGrid is looked up by this form's config ID and is used to
        /// style the grid in InitSpread.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// True while the master exists only in memory. Detail edits touch the master's
        /// data_updated only when this is false.
        /// </summary>
        private bool m_isNewMaster;
        /// <summary>
        /// Set for the duration of RefreshMaster. Handlers for the date, remarks, make-mode radios
        /// and employee finder return at once while it is set, so filling the screen does not
        /// trigger database updates.
        /// </summary>
        private bool m_isRefreshMaster;
        /// <summary>
        /// Set in Window_ContentRendered when the user lacks INPUT authority. It also makes
        /// SetReadOnlyConfirm do nothing, so confirmation state cannot re-enable those controls.
        /// </summary>
        private bool m_isReadOnlyAuth; // 입력 권한 없음
        /// <summary>
        /// True when the loaded master has confirm_yn = 1; every write path checks it together with
        /// m_isReadOnlyAuth.
        /// </summary>
        private bool m_isReadOnly_Confirm = false; // 확정여부(확정 read only)

        /// <summary>
        /// Built by ConfirmMain as a comma-prefixed list of the midx values whose update changed at
        /// least one row; a non-empty value means confirmation succeeded for at least one.
        /// </summary>
        private string m_sMidxNo;
        /// <summary>
        /// Quantity held by the edited detail row just before it is updated in
        /// tableView1_CellValueChanged.
        /// </summary>
        private double m_dOldQty;
        #endregion

        #region Constructor
        /// <summary>
        /// midx of the master being edited, or -1 for a slip not yet saved.
        /// </summary>
        public int MasterIndex { get; private set; }
        public int NeedRefreshState { get; set; }

        /// <summary>
        /// Opens the screen on a new, unsaved slip.
        /// </summary>
        public MakeRequestManageUC()
            : this(-1)
        {
        }
        /// <summary>
        /// Only objects that need no loaded data are set up here. Screen data is read in
        /// Window_Loaded, after the common form setup.
        /// </summary>
        public MakeRequestManageUC(int _masterIndex)
        {
            InitializeComponent();
            this.MasterIndex = _masterIndex;
            m_isReadOnlyAuth = false;
            m_isReadOnly_Confirm = false;

            MST_TABLE_NAME = "makerequest_m";
            DET_TABLE_NAME = "makerequest_d";

            // 창 초기화
            this.Title = Properties.Resources.Str08141;
            // Both helpers share GVar.Db, the connection used by every query in this class.
            m_dbMst = new MakeRequestMstTable(GVar.Db);
            m_dbDet = new MakeRequestDetTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            this.NeedRefreshState = 0;
        }

        /// <summary>
        /// Colours the panels by make mode: the first radio uses the SALE panel style with a warm
        /// light colour, and any other state uses the BUY style with a light grey. The same brush
        /// is shared by the three sub-panels.
        /// </summary>
        private void SetWindowBackgroud()
        {
            var brushBackground = new SolidColorBrush();

            if (rdoMakeMode1.IsChecked == true)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                brushBackground.Color = System.Windows.Media.Color.FromArgb(255, 250, 235, 215);
            }
            else
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                brushBackground.Color = System.Windows.Media.Color.FromArgb(255, 238, 238, 238);
            }

            grb_Main.Background = brushBackground;
            borderSub.Background = brushBackground;
            wrpSub.Background = brushBackground;
        }

        #endregion

        #region EventMethods
        /// <summary>
        /// Startup runs in a fixed order, and any failing step closes the window: the common form
        /// setup reads m_cfgForm, InitControls needs that setup, and RefreshDataTable needs the
        /// office combo filled by InitControls.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Max Length
            this.txtRemarks.MaxLength = 100;

            // 공통 폼 설정(설정값 읽고 필요한 설정)
            if (!this.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // 화면 구성요소들 초기화
            if (!this.InitControls())
            {
                this.Close();
                return;
            }

            // 전표 읽기
            if (!this.RefreshDataTable(this.MasterIndex))
            {
                this.Close();
                return;
            }

            // RefreshSheet adds the blank entry row only for a saved master, so a new slip gets
            // its entry row here, with focus placed on the product-name column.
            if (m_dtTableDet.Rows.Count == 0)
            {
                this.AddNewRow();
                this.tableView1.MoveLastRow();
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
            }
        }

        // 공통
        private bool InitControls()
        {
            //본사 - 지점의 경우도 지점 가능하게 처리
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // Fills the office combo with the login user's office selected; the second
                // argument is 1 when the offices-director add-on is on and 0 otherwise.
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Only administrators may pick another office; for others the combo keeps its default
            // enabled state.
            if (GVar.LoginUser.IsAdmin)
            {
                this.cmbOfficeCategory.IsEnabled = true;
            }

            // The customer finder searches sale customers of the selected office, so the office
            // combo must have a selected value before this parses it.
            CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
            param.BizMode = BizMode.SALE;
            param.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            this.fbCustomer.Parms = param;
            this.InitSpread();

            return true;
        }


        /// <summary>
        /// Re-reads only confirm_yn for the current master from the database and updates the label
        /// and read-only state from it. Nothing happens for a new slip or when the master row is
        /// not found.
        /// </summary>
        public void DoRefreshSheet()
        {
            if (MasterIndex != -1)
            {
                DataTable dtMasterTest = null;
                StringBuilder sql = new StringBuilder();
                sql.Append("select s.*");
                sql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
                sql.Append(", e3.name AS charge_name");
                sql.AppendFormat(" from {0} s", MST_TABLE_NAME);
                sql.Append(" inner join employees e1 on s.data_updater=e1.code");
                sql.Append(" inner join employees e2 on s.data_creator=e2.code");
                sql.Append(" inner join employees e3 on s.charge_code=e3.code");
                sql.AppendFormat(" where s.midx = {0}", MasterIndex);
                string query = sql.ToString();
                dtMasterTest = GVar.Db.GetDataTable(query, true);

                if (dtMasterTest != null && dtMasterTest.Rows.Count > 0)
                {
                    // AcceptChanges stores the reloaded value as the row's original value, so it
                    // does not count as a pending change for later updates.
                    m_dtRowMst["confirm_yn"] = dtMasterTest.Rows[0]["confirm_yn"];
                    m_dtRowMst.AcceptChanges();

                    // Confirmed (1) locks the screen and returns; any other value unlocks it.
                    if (int.Parse(m_dtRowMst["confirm_yn"].ToString()) == 1)
                    {
                        lblConfirmYn.Content = "확정";
                        lblConfirmYn.Foreground = Brushes.Blue;
                        m_isReadOnly_Confirm = true;
                        SetReadOnlyConfirm(false);
                        return;
                    }
                    else
                    {
                        lblConfirmYn.Content = "미확정";
                        lblConfirmYn.Foreground = Brushes.Red;
                        m_isReadOnly_Confirm = false;
                        SetReadOnlyConfirm(true);
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables the editable parts of the screen for the confirmation state. Unlike
        /// SetInputEnabled it leaves btnNew alone, so a new slip can still be started from a
        /// confirmed one.
        /// </summary>
        private void SetReadOnlyConfirm(bool _isEnabled)
        {
            // When input authority is missing, SetInputEnabled has already disabled everything and
            // nothing here may re-enable it.
            if (!m_isReadOnlyAuth)
            {
                if (GVar.LoginUser.IsAdmin)
                {
                    this.cmbOfficeCategory.IsEnabled = _isEnabled;
                }
                this.panelMaster.IsEnabled = _isEnabled;
                this.tableView1.AllowEditing = _isEnabled;
                this.btnRowInsert.IsEnabled = _isEnabled;
                this.btnDel.IsEnabled = _isEnabled;
                this.btnDelAll.IsEnabled = _isEnabled;
            }
        }
        /// <summary>
        /// Authority is checked after rendering: without view/use authority the window closes;
        /// without input authority the screen becomes read-only for this window's lifetime.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 사용 권한
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            // 입력 권한 있는지 체크
            if (!GVar.Auth.GetValue(this.GetType().Name, AuthorityType.INPUT))
            {
                // Setting the flag before disabling the controls also blocks every write path that
                // checks it.
                m_isReadOnlyAuth = true;
                this.SetInputEnabled(false);
            }
        }

        /// <summary>
        /// A saved master whose detail table holds only the blank entry row has no details, so it
        /// is removed before closing. For example, a master created by entering one product whose
        /// row was then deleted is removed here.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            if (m_dtTableDet != null && MasterIndex != -1)
            {
                if (m_dtTableDet.Rows.Count <= 1)
                {
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                }
            }

            // Form and grid layouts are saved on every close, whether or not a master was deleted.
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            this.BugFixGridFocus(dataGrid1, cmbOfficeCategory);
        }

        /// <summary>
        /// Function keys without modifiers act as buttons: F2 new slip, F3 find, F4 delete selected
        /// rows, Escape close.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnFind);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    // While a grid cell editor is open, Escape is left to the grid so it cancels
                    // the edit instead of closing the window.
                    if (this.dataGrid1.View.ActiveEditor != null)
                    {
                        return;
                    }
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #region Button Events

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            this.DoNewSlip();
        }

        /// <summary>
        /// The find window searches in the office currently selected in the combo.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            MakeRequestFindWindow win = new MakeRequestFindWindow();
            win.Owner = this.Owner;
            win.m_ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());


            if (win.ShowDialog() == true)
            {

                // Only a positive midx from the dialog is loaded; RefreshDataTable first clears
                // the current slip, deleting it if it has no details.
                if (win.ResultMasterIdx > 0)
                {
                    this.RefreshDataTable(win.ResultMasterIdx);
                }
            }
        }

        /// <summary>
        /// The message and the master's data_updated stamp follow only when at least one detail row
        /// was deleted.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (this.DeleteDetail(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                // A master still in memory has nothing stored to stamp.
                if (!m_isNewMaster)
                {
                    UpdateMaster("data_updated");   // !! 여기서 포커싱이 되면 혼란이 옴
                }
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// After deleting all details the slip is replaced by a new one; DoNewSlip calls
        /// ClearScreen, which then deletes the now-empty master.
        /// </summary>
        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            if (this.DeleteDetail(true) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                this.DoNewSlip();
            }
        }

        /// <summary>
        /// Inserts a blank row at a position chosen by the detail helper from the focused row. A
        /// negative position means no valid place, and nothing happens.
        /// </summary>
        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            if (m_isReadOnlyAuth || m_isReadOnly_Confirm)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str06250);
                return;
            }
            // The position is a list index in m_dtTableDet, so it is turned back into a grid row
            // handle before focusing.
            int iPos = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, this.dataGrid1, this.tableView1.FocusedRowHandle);
            if (iPos >= 0)
            {
                this.AddNewRow(iPos);
                this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(iPos);
                if (this.tableView1.ActiveEditor == null)
                {
                    this.tableView1.ShowEditor();
                }
            }
        }

        #endregion

        #region DataTable Methods
        /// <summary>
        /// GridView의 키필드로 한 행의 키를 얻는다.
        /// </summary>
        /// <param name="_rowHandle">grid rowHandle</param>
        /// <returns>null:error, 1<=?:성공 ""?:해당없음</returns>
        private string GetRowKey(int _rowHandle)
        {
            // Negative handles, such as group or new-item rows, have no data row, so null is
            // returned; otherwise the KeyField2 value is returned as text.
            if (_rowHandle < 0)
            {
                return null;
            }
            DataRow dr = (dataGrid1.GetRow(_rowHandle) as DataRowView).Row;
            return dr[m_dbDet.KeyField2].ToString();
        }

        /// <summary>
        /// 입력상태에서 새로 입력할 수 있는 상태로 다시 되돌림
        /// </summary>
        private bool DoNewSlip()
        {
            // ClearScreen runs first because it still uses the old MasterIndex to delete an empty
            // master, and NewMaster then sets MasterIndex to -1. RefreshMaster(false) fills the
            // body fields from the fresh default row.
            this.ClearScreen();
            this.NewMaster(0);
            if (!this.RefreshMaster(false))
            {
                return false;
            }
            fbCustomer.Focus();
            this.fbCustomer.SetTextCode("", "");

            // ClearScreen emptied the details, so an entry row is added here with focus on the
            // product name.
            if (m_dtTableDet.Rows.Count == 0)
            {
                this.AddNewRow();
                this.tableView1.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
            }

            return true;
        }

        /// <summary>
        /// 전표의 마스터, 디테일 정보를 읽어와 화면에 보여준다.
        /// </summary>
        /// <param name="_masterIndex">마스터 인덱스</param>
        /// <returns></returns>
        public bool RefreshDataTable(int _masterIndex)
        {
            // 초기화
            this.ClearScreen();
            // Set only after ClearScreen, which needs the previous index to clean up and resets it
            // to -1.
            this.MasterIndex = _masterIndex;

            if (!this.LoadMaster())
            {
                return false;
            }

            if (!this.RefreshMaster(false))
            {
                return false;
            }

            if (!this.RefreshSheet())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the master row for MasterIndex and joins the three employee names. The joins are
        /// inner, so a master whose updater, creator or charge code has no employee row is not
        /// returned and is reported as not found.
        /// </summary>
        private bool LoadMaster()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select s.*");
            sql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sql.Append(", e3.name AS charge_name");
            sql.AppendFormat(" from {0} s", MST_TABLE_NAME);
            sql.Append(" inner join employees e1 on s.data_updater=e1.code");
            sql.Append(" inner join employees e2 on s.data_creator=e2.code");
            sql.Append(" inner join employees e3 on s.charge_code=e3.code");
            sql.AppendFormat(" where s.midx = {0}", MasterIndex);
            string query = sql.ToString();
            // The old row reference is dropped before its table is disposed, so m_dtRowMst never
            // points into a disposed table.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            m_dtTableMst = GVar.Db.GetDataTable(query, true);
            if (m_dtTableMst == null) return false;

            // With -1 the query returns no rows but keeps the column layout, which NewMaster uses
            // to build a default row.
            if (MasterIndex == -1)
            {
                this.NewMaster(0);
            }
            else
            {
                m_isNewMaster = false;
                // A positive index with no row shows a resource message formatted with the index
                // and fails the whole refresh.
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
        /// Builds an in-memory master with defaults: today's date, the selected office, basic input
        /// type, and the login user as creator and updater. The parameter is not read.
        /// </summary>
        private void NewMaster(int _ccode = 0)
        {
            m_isNewMaster = true;
            if (MasterIndex != -1)
            {
                MasterIndex = -1;
            }

            // Clearing first means m_dtTableMst holds only the new default row.
            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            m_dtRowMst["ord_code"] = System.DBNull.Value;
            m_dtRowMst["reqdate"] = DateTime.Today;
            m_dtRowMst["ocode"] = cmbOfficeCategory.SelectedValue;
            m_dtRowMst["input_type"] = DataInputPath.BASIC;
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            // Accepting the defaults makes them the row's original values, so the ChangedAssign
            // checks that follow compare against these defaults.
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// Loads the details of MasterIndex in seq order, with each product's code1 and code2
        /// joined from product_m, and binds them to the grid. A new slip (-1) yields an empty table
        /// with the same columns.
        /// </summary>
        private bool RefreshSheet()
        {
            StringBuilder sql = new StringBuilder();

            #region Detail의 쿼리
            sql.Clear();
            sql.Append("select a.*, b.code1 AS pcode1, b.code2 AS pcode2 ");
            sql.AppendFormat(" FROM {0} AS a", DET_TABLE_NAME);

            sql.Append(" INNER JOIN product_m AS b ON a.pcode = b.code");
            sql.AppendFormat(" where a.midx = {0}", MasterIndex);
            sql.Append(" order by a.seq");
            #endregion

            string query = sql.ToString();
            if (m_dtTableDet != null) m_dtTableDet.Dispose();
            m_dtTableDet = GVar.Db.GetDataTable(query, true);
            if (m_dtTableDet == null)
            {
                return false;
            }
            // seq becomes the table's primary key, giving one row per sequence number.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, "seq");
            dataGrid1.ItemsSource = m_dtTableDet;

            // Saved slips get their blank entry row here; for new slips the callers add it.
            if (MasterIndex != -1)
            {
                // 마지막 빈줄 하나 추가
                this.AddNewRow();
                tableView1.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
            }
            return true;
        }

        /// <summary>
        /// Copies m_dtRowMst to the screen. With _isInserted true only the header (number, request
        /// number, creation and update stamps) is shown, because the body already shows what the
        /// user typed. Exceptions are reported and give false.
        /// </summary>
        private bool RefreshMaster(bool _isInserted)
        {
            // Reset in finally, so a failing refresh does not leave the change handlers blocked.
            m_isRefreshMaster = true;

            try
            {
                // 헤더
                if (_isInserted || MasterIndex > 0)
                {
                    // The header is shown for a just-inserted master or a saved one; a new slip
                    // keeps the placeholders from ClearScreen.
                    this.txtMidx.Text = m_dtRowMst["midx"].ToString();
                    this.txtReqnum.Text = m_dtRowMst["reqnum"].ToString();
                    this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_created"]);
                    this.txtDataCreatorName.Text = m_dtRowMst["data_creator_name"].ToString();
                    this.txtDataCreator.Text = string.Format("({0})", m_dtRowMst["data_creator"]);
                    this.RefreshMaster_DataUpdated();
                    // After an insert the body fields already hold the values that were saved, so
                    // they are not reloaded.
                    if (_isInserted)
                    {
                        return true;
                    }
                }
                // 바디
                this.dtpReqDate.DateTime = (DateTime)m_dtRowMst["reqdate"];

                // 확정여부
                if (int.Parse(m_dtRowMst["confirm_yn"].ToString()) == 1)
                {
                    // Confirmed slips are locked here. Unconfirmed ones keep the unlocked state
                    // that ClearScreen set before every refresh.
                    lblConfirmYn.Content = "확정";
                    lblConfirmYn.Foreground = Brushes.Blue;
                    m_isReadOnly_Confirm = true;
                    SetReadOnlyConfirm(false);
                }

                // An empty or zero ccode leaves the customer box as it is. The customer is
                // reloaded only when the code differs from the box, for example ccode 15 while the
                // box holds 12.
                string value = m_dtRowMst["ccode"].ToString();
                if (value != "")
                {
                    Int32 ccode = Int32.Parse(value);
                    if (ccode > 0)
                    {
                        // RefreshCustomerInfo runs with m_isRefreshMaster set, so it does not
                        // overwrite the master's own charge employee with the customer's.
                        if (ccode != this.fbCustomer.GetCodeToInt(0))
                        {
                            this.RefreshCustomerInfo(ccode);
                            this.fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                        }
                    }
                }

                // The charge employee is shown only for saved masters; a new slip keeps whatever
                // the employee box already holds.
                if (MasterIndex > 0)
                {
                    this.fbEmployee.SetTextCode(m_dtRowMst["charge_code"], m_dtRowMst["charge_name"]);
                }
                this.txtRemarks.Text = m_dtRowMst["remarks"].ToString();

                // makemode 0 selects the first radio; any other value selects the second.
                if (int.Parse(m_dtRowMst["makemode"].ToString()) == 0)
                {
                    rdoMakeMode1.IsChecked = true;
                }
                else
                {
                    rdoMakeMode2.IsChecked = true;
                }

                return true;
            }
            catch (Exception e)
            {
                // GMod.ExceptionCommon reports the exception, and false makes RefreshDataTable or
                // DoNewSlip stop.
                GMod.ExceptionCommon(e);
                return false;
            }
            finally
            {
                m_isRefreshMaster = false;
            }
        }

        /// <summary>
        /// Turns editing on or off for the whole screen, including btnNew. Used when the user lacks
        /// input authority.
        /// </summary>
        private void SetInputEnabled(bool _isEnabled)
        {
            if (GVar.LoginUser.IsAdmin)
            {
                this.cmbOfficeCategory.IsEnabled = _isEnabled;
            }
            this.panelMaster.IsEnabled = _isEnabled;
            this.tableView1.AllowEditing = _isEnabled;
            this.btnRowInsert.IsEnabled = _isEnabled;
            this.btnNew.IsEnabled = _isEnabled;
            this.btnDel.IsEnabled = _isEnabled;
            this.btnDelAll.IsEnabled = _isEnabled;
        }

        /// <summary>
        /// Loads one customer by code with its charge employee's name. The employees join is inner,
        /// so a customer whose charge code has no employee row counts as not found.
        /// </summary>
        private void RefreshCustomerInfo(Int32 _customerCode)
        {
            this.ClearCustomerInfo();

            System.Text.StringBuilder strLocalQuery = new System.Text.StringBuilder();
            strLocalQuery.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt");
            strLocalQuery.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            strLocalQuery.Append(", e1.name AS charge_name");
            // The deposit column is selected only when that add-on is enabled.
            if (GVar.ConfigDB.AddonHanForYu)
                strLocalQuery.Append(", c.han_deposit_amt");
            strLocalQuery.Append(" from customers c");
            strLocalQuery.Append(" inner join employees e1 on c.charge_code = e1.code");
            strLocalQuery.AppendFormat(" where c.code = {0}", _customerCode);
            string strQuery = strLocalQuery.ToString();
            DataTable dt = GVar.Db.GetDataTable(strQuery, true);
            // A failed query leaves m_dtRowCust null, as set by ClearCustomerInfo, and changes no
            // boxes.
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {
                m_dtRowCust = dt.Rows[0];

                // Outside a master refresh, picking a customer also sets the charge employee to
                // the customer's one.
                if (!m_isRefreshMaster)
                {
                    this.fbEmployee.SetTextCode(m_dtRowCust["charge_code"], m_dtRowCust["charge_name"]);
                }
            }
            else
            {
                // An unknown customer code clears the customer box.
                this.fbCustomer.SetTextCode(string.Empty, string.Empty);
            }
        }

        private void ClearCustomerInfo()
        {
            m_dtRowCust = null;
        }

        /// <summary>
        /// 자료의 최종 수정 관련 화면 갱신
        /// </summary>
        private void RefreshMaster_DataUpdated()
        {
            this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_updated"]);
            this.txtDataUpdaterName.Text = m_dtRowMst["data_updater_name"].ToString();
            this.txtDataUpdater.Text = string.Format("({0})", m_dtRowMst["data_updater"]);
        }

        /// <summary>
        /// 새거래, 초기화
        /// </summary>
        private void ClearScreen()
        {
            // Before a saved slip is left, it is deleted if only the blank entry row remains, and
            // MasterIndex returns to -1.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
                {
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                }
                MasterIndex = -1;
            }

            // 마스터
            this.txtMidx.Text = string.Empty;
            this.txtReqnum.Text = string.Empty;
            // Header and body fields go back to blank values and today's date.
            this.dtpReqDate.ToDay();
            this.fbCustomer.ClearTextAndCode();
            this.ClearCustomerInfo();
            this.txtRemarks.Text = string.Empty;

            //디폴트 확정여부
            lblConfirmYn.Content = "미확정";
            // Every cleared slip starts unconfirmed and editable, unless input authority is
            // missing, in which case SetReadOnlyConfirm changes nothing.
            m_isReadOnly_Confirm = false;
            SetReadOnlyConfirm(true);
            lblConfirmYn.Foreground = Brushes.Red;

            // Zero timestamps and code 0 are placeholders shown until a master is saved.
            this.txtDataCreated.Text = "0000-00-00 00:00:00";
            this.txtDataCreatorName.Text = Properties.Resources.Str00396;
            this.txtDataCreator.Text = "(0)";
            this.txtDataUpdated.Text = "0000-00-00 00:00:00";
            this.txtDataUpdaterName.Text = Properties.Resources.Str00396;
            this.txtDataUpdater.Text = "(0)";

            // 디테일
            if (m_dtTableDet != null)
            {
                // The detail table is emptied rather than replaced, so the grid stays bound to the
                // same object.
                m_dtTableDet.Clear();
            }
        }

        #region GridView 구현

        /// <summary>
        /// Applies the stored grid layout, fills the creator and updater column combos with
        /// employees, and sets the qty column's decimal places from the database config.
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            // 기본 콤보박스 설정 완료 -->
        }

        /// <summary>
        /// Fires after the customer finder closes. For a saved master a changed customer code is
        /// written at once; for a new slip it is only stored in the row and the customer's details
        /// are loaded.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // Only the ccode column is updated; when ChangedAssign reports false the row is left
            // as it is and nothing is saved.
            if (this.MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "ccode", this.fbCustomer.GetCodeToInt(0)))
                {
                    return;
                }
                UpdateMaster("ccode");
            }
            else if (this.MasterIndex == -1)
            {
                // For a new slip ccode is saved later by InsertMaster. Loading the customer here
                // also fills the charge employee, because no refresh is running.
                TableBase.ChangedAssign(m_dtRowMst, "ccode", this.fbCustomer.GetCodeToInt(0));
                this.RefreshCustomerInfo(this.fbCustomer.GetCodeToInt(0));
                return;
            }
        }

        /// <summary>
        /// Creates the master in the database from the screen values. It is called when the first
        /// product is entered on a new slip, and is refused when the screen is read-only.
        /// </summary>
        private bool InsertMaster()
        {
            if (m_isReadOnlyAuth || m_isReadOnly_Confirm)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (!AssignMasterData())
            {
                return false;
            }

            // InsertRow reads m_dtRowMst; the midx read next is taken from that same row once the
            // insert has succeeded.
            if (!m_dbMst.InsertRow(m_dtRowMst, false))
            {
                return false;
            }
            // From here on the slip counts as saved: the handlers that test MasterIndex != -1
            // write their changes directly.
            this.MasterIndex = (int)m_dtRowMst["midx"];
            this.RefreshMaster(true);
            // The first detail row was created while MasterIndex was -1, so it gets the new midx
            // before it is inserted.
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;

            return true;
        }

        /// <summary>
        /// 화면데이타를 Datatable에 옮김
        /// </summary>
        private bool AssignMasterData()
        {
            DateTime dt = DateTime.Now;

            // Copies office, customer, date, charge employee, remarks and make mode from the
            // screen into m_dtRowMst. It always returns true.
            TableBase.ChangedAssign(m_dtRowMst, "ocode", cmbOfficeCategory.SelectedValue);
            TableBase.ChangedAssign(m_dtRowMst, "ccode", this.fbCustomer.GetCodeToInt(0));
            TableBase.ChangedAssign(m_dtRowMst, "reqdate", this.dtpReqDate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "charge_code", this.fbEmployee.GetCodeToInt(0));
            TableBase.ChangedAssign(m_dtRowMst, "remarks", this.txtRemarks.Text);

            // The first radio maps to makemode 0, anything else to 1, matching how RefreshMaster
            // reads it back.
            if (rdoMakeMode1.IsChecked == true)
            {
                TableBase.ChangedAssign(m_dtRowMst, "makemode", 0);
            }
            else
            {
                TableBase.ChangedAssign(m_dtRowMst, "makemode", 1);
            }

            // Clearing IsModified means the next loss of focus on remarks does not save the same
            // text again.
            this.txtRemarks.IsModified = false;
            return true;
        }

        /// <summary>
        /// Writes one master column to the database and stamps the login user as updater. The field
        /// name tells the table helper which column changed; "data_updated" is used after detail
        /// edits to touch the master.
        /// </summary>
        private bool UpdateMaster(string _fieldName)
        {
            if (m_isReadOnlyAuth || m_isReadOnly_Confirm)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            // The updater is stamped on every call, not only when data_updated is passed.
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            // When data_updated is passed and ChangedAssign reports false for the current time,
            // true is returned without a database call.
            if (_fieldName == "data_updated")
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now))
                {
                    return true;
                }
            }

            // On success the update stamp shown on screen is refreshed from the row.
            if (!m_dbMst.UpdateRow(m_dtRowMst, _fieldName))
            {
                return false;
            }
            this.RefreshMaster_DataUpdated();

            return true;
        }

        /// <summary>
        /// Date changes of a saved master are written at once. New slips keep the date on screen
        /// until InsertMaster, and users without EDIT authority change only the screen.
        /// </summary>
        private void dtpReqDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT))
            {
                return;
            }

            // Set during RefreshMaster, when the date is being loaded and not edited.
            if (m_isRefreshMaster)
            {
                return;
            }

            // UpdateMaster runs only when ChangedAssign reports true for the new date.
            if (this.MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "reqdate", this.dtpReqDate.DateTime))
                {
                    return;
                }
                UpdateMaster("reqdate");
            }
        }

        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Remarks are written when the box loses focus after an edit, and only for saved
            // masters.
            if (MasterIndex != -1 && txtRemarks.IsModified)
            {
                if (m_isRefreshMaster)
                {
                    return;
                }

                if (!TableBase.ChangedAssign(m_dtRowMst, "remarks", this.txtRemarks.Text))
                {
                    return;
                }
                UpdateMaster("remarks");
                // Reset so that leaving the box again without typing does not save again.
                txtRemarks.IsModified = false;
            }
        }

        //선택삭제, 전체삭제
        private int DeleteDetail(bool _isAllDelete)
        {
            // Deletes selected detail rows, or all of them, and returns how many were deleted from
            // the database. It returns 0 without DEL authority, for a new slip, or when only the
            // blank entry row exists.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return 0;
            }
            // With one row left it can only be the blank entry row, so there is nothing to delete.
            if (this.MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)     // 마지막 행은 삭전 대상x
            {
                return 0;
            }
            // True when this method made the selection itself, either the focused row or
            // select-all. That selection is removed again if the user cancels.
            bool IsDeadlyWrong = false;

            if (!_isAllDelete)
            {
                // With nothing selected, the focused row becomes the selection.
                if (this.dataGrid1.SelectedItems.Count == 0)
                {
                    dataGrid1.SelectItem(tableView1.FocusedRowHandle);
                    IsDeadlyWrong = true;
                }
            }
            else
            {
                // Select-all also selects the blank entry row; it is unselected below.
                this.dataGrid1.SelectAll();
                IsDeadlyWrong = true;
            }

            // 마지막 행 이었다면
            int iRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);

            //msg select
            string sTitle;
            string sMsg;
            // A single selection gets two checks: the blank entry row cannot be deleted, and a row
            // with a negative key is removed from the local table only, with 0 returned.
            if (dataGrid1.SelectedItems.Count == 1)
            {
                if (dataGrid1.GetSelectedRowHandles()[0] == iRowHandle)
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (IsDeadlyWrong)
                    {
                        dataGrid1.UnselectAll();
                    }
                    return 0;
                }
                // A negative key is read here as a row with no database record, so no delete call
                // is made for it.
                int key = (int)(dataGrid1.SelectedItems[0] as DataRowView)[m_dbDet.KeyField2];
                if (key < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableDet, key);
                    return 0;
                }
            }

            // The blank entry row is always dropped from the selection, so it never gets a delete
            // call.
            this.dataGrid1.UnselectItem(iRowHandle);    // 마지막행은 제외
            if (!_isAllDelete)
            {
                sTitle = Properties.Resources.Str02600;
                // The question includes the number of rows left selected; for example, 3 selected
                // rows give a count of 3.
                sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str00003;
                sMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            // Answering No deletes nothing and returns 0.
            if (MjLib.MsgBox.ShowYesNo(sMsg, sTitle) == MessageBoxResult.No)
            {
                if (IsDeadlyWrong)
                {
                    dataGrid1.UnselectAll();
                }
                return 0;
            }

            // Keys are copied first because deleting a data row changes the grid's SelectedItems
            // during the loop.
            string[] _selectKeys = new string[dataGrid1.SelectedItems.Count];
            int cnt = 0;
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                _selectKeys[cnt++] = row[m_dbDet.KeyField2].ToString();
            }

            int successCount = 0;
            for (int i = 0; i < _selectKeys.Length; i++)
            {
                // Rows are deleted one at a time and each is removed locally only after its
                // database delete succeeds. The first failure stops the loop; for example, if the
                // third of five fails, 2 is returned and the rest remain.
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), _selectKeys[i], false))
                {
                    return successCount;
                }
                successCount++;
                GVar.Db.DataRowDelete(m_dtTableDet, _selectKeys[i]);
            }

            return successCount;
        }

        /// <summary>
        /// Appends a blank detail row for the current master, with the login user as creator and
        /// updater. Calls with no argument bind to this overload rather than the one with an
        /// optional position, so qty is not set here.
        /// </summary>
        private DataRow AddNewRow()
        {
            DataRow drNew = m_dbDet.GetNewRow(m_dtTableDet);
            drNew["midx"] = MasterIndex;
            drNew["data_creator"] = GVar.LoginUser.UserCode;
            drNew["data_updater"] = GVar.LoginUser.UserCode;
            return drNew;
        }

        /// <summary>
        /// Acts only on Enter inside an open editor on the product-name column.
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Return)
            {
                return;
            }
            if (this.dataGrid1.View.ActiveEditor == null)
            {
                return;
            }

            // 이 키는 적용하지 않음
            var compareKeys = new string[] { "pname" };
            // Other columns are left to the grid's normal Enter handling.
            if (!compareKeys.Contains(dataGrid1.CurrentColumn.FieldName))
            {
                return;
            }

            string cellText = string.Empty;
            string activeText = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                cellText = dataGrid1.GetFocusedValue().ToString();
            }
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
            {
                activeText = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }
            // When both the cell and the editor are empty, the editor is set to 1 and then back to
            // empty, so it is left empty after passing through a different value.
            if (cellText == string.Empty && activeText == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

     
        /// <summary>
        /// Product-name validation opens a product finder with the typed text. Its first choice
        /// fills this row; the rest are added by tableView1_CellValueChanged. It does nothing on a
        /// read-only screen.
        /// </summary>
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView row1 = (DataRowView)e.Row; // Value from Edit
            if (m_isReadOnlyAuth || m_isReadOnly_Confirm)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return;
            }
            // The row handle is turned into a list index, because InputProduct addresses rows in
            // m_dtTableDet.
            int iPos = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // Two per-PC settings with default "False" select the finder window. bool.Parse
            // accepts only true or false text, so any other stored value throws here.
            bool IsErpStyle = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
            bool IsDeleteProduct = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));

            // The first setting takes priority. Otherwise the second setting chooses between the
            // standard finder (false) and the informal one (true).
            if (IsErpStyle)
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsAllowProdAddNew = false;
                param.Ccode = this.fbCustomer.GetCodeToInt(0);
                param.BizMode = BizMode.SALE;
                param.Ocode = (int)m_dtRowMst["ocode"];
                //구매의 경우는 입고창고
                param.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findbox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findbox, param, Window.GetWindow(this));
            }
            else if (!IsDeleteProduct)
            {
                // All three finders get the same parameters: no adding new products, the current
                // customer, sale mode, the master's office and the login user's store house.
                ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsAllowProdAddNew = false;
                param.Ccode = this.fbCustomer.GetCodeToInt(0);
                param.BizMode = BizMode.SALE;
                param.Ocode = (int)m_dtRowMst["ocode"];
                //구매의 경우는 입고창고
                param.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findbox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findbox, param, Window.GetWindow(this));
            }
            else
            {
                // The informal finder is used only when the first setting is false and the second
                // is true.
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.IsAllowProdAddNew = false;
                param.Ccode = this.fbCustomer.GetCodeToInt(0);
                param.BizMode = BizMode.SALE;
                param.Ocode = (int)m_dtRowMst["ocode"];
                //구매의 경우는 입고창고
                param.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findbox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findbox, param, Window.GetWindow(this));
            }

            // Only the first chosen product is written here, through the active editor, so the
            // grid commits it as this cell's new value.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                this.InputProduct(iPos, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // Cancelling the finder closes the editor, and after an Enter the focus stays on
                // this cell instead of moving on.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Saves a changed cell at once. Added rows are inserted, together with one extra row per
        /// further product chosen in the finder, and existing rows are updated.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The values are compared as objects, so this catches only the same reference, such as
            // two nulls.
            if (e.OldValue == e.Value)
            {
                return;
            }

            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT))
            {
                return;
            }

            DataRowView row1 = (DataRowView)dataGrid1.GetRow(e.RowHandle);
            // On a read-only screen the old value is written back to the row, and focus moves to
            // the first editable column.
            if (m_isReadOnlyAuth || m_isReadOnly_Confirm)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                row1[e.Column.FieldName] = e.OldValue;
                this.dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
                this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
                return;
            }

            // The grid position is turned into an index into m_dtTableDet, because the grid may be
            // sorted differently.
            int pos = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            DataRow thisDataRow = m_dtTableDet.Rows[pos];

            switch (thisDataRow.RowState)
            {
                case DataRowState.Added:
                    // A row not yet in the database is inserted only when its product name is set;
                    // any other edit on it is undone in the data row.
                    if (e.Column.FieldName != "pname")
                    {
                        thisDataRow[e.Column.FieldName] = e.OldValue;
                        return;
                    }

                    // The first product on a new slip creates the master first; if that fails, the
                    // row is not inserted.
                    if (this.MasterIndex == -1)
                    {
                        if (!this.InsertMaster())
                        {
                            return;
                        }
                    }
                    //상품 검색창에서 선택된 갯수만큼 add
                    int saveRowCount = 0;
                    int i = 0;

                    // Each pass inserts thisDataRow and moves to the next finder product. Example:
                    // three products chosen on the blank row at index 4 of 5 rows. Row 4 is
                    // inserted, a blank row 5 is added and filled with product 2; row 5 is
                    // inserted, row 6 is added and filled with product 3; row 6 is inserted and
                    // blank row 7 is added. After three passes the loop stops, with three saved
                    // rows and a blank row at the end.
                    while (m_dbDet.InsertRow(thisDataRow, m_dtRowMst))
                    {
                        saveRowCount++;

                        // reset index
                        if (pos == m_dtTableDet.Rows.Count - 1) // 마지막 행이라면
                        {
                            // Inserting the last row adds a new blank row, which becomes the
                            // target of the next pass.
                            this.AddNewRow();
                        }
                        else if (i < m_prodFindedTable.Rows.Count - 1)
                        {
                            this.AddNewRow(pos + 1);
                        }
                        i++;
                        if (i >= m_prodFindedTable.Rows.Count)
                        {
                            break;
                        }

                        // The next target is always the current last row of the table.
                        pos = m_dtTableDet.Rows.Count - 1;
                        thisDataRow = m_dtTableDet.Rows[pos];

                        this.InputProduct(pos, m_prodFindedTable.Rows[i], false);
                    }
                    break;

                // Rows that already exist are updated in the database; on failure the edit is
                // rolled back in the data row.
                default:
                    //history backup
                    m_dOldQty = (double)thisDataRow["qty"];

                    // A row still marked Unchanged but holding a proposed value is in an open
                    // edit; ending it applies the value before the update.
                    if ((thisDataRow.RowState == DataRowState.Unchanged) && thisDataRow.HasVersion(DataRowVersion.Proposed))
                    {
                        thisDataRow.EndEdit();
                    }
                    int ccode = fbCustomer.GetCodeToInt(0);

                    if (!UpdateDetail(thisDataRow, pos))
                    {
                        thisDataRow.RejectChanges();
                    }
                    break;
            }
            //Mstsave
            if (!m_isNewMaster)
            {
                // Any detail change also writes the master's data_updated, except while the master
                // is still only in memory.
                this.UpdateMaster("data_updated");
            }
        }

        /// <summary>
        /// Writes one existing detail row with the login user as updater, passing the master row
        /// and the NONE input path to the detail helper. Refused on a read-only screen.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, int _listindex)
        {
            if (m_isReadOnlyAuth || m_isReadOnly_Confirm)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // A false result is handled by the callers, which reject the row's changes.
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, false, DataInputPath.NONE))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 상품데이타를 Grid에 뿌림
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // Copies the product's name, code, code1, code2 and norm into detail row _listindex.
            // The quantity is taken from the finder only for rows not yet saved. It always returns
            // true.
            DataRow thisDataRow = m_dtTableDet.Rows[_listindex];

            double dQty = (Double)thisDataRow["qty"];

            // A positive KeyField2 marks a row already stored in the database, whose quantity the
            // user has already set.
            bool isDetailsAlreadyExists = (int)thisDataRow[m_dbDet.KeyField2] > 0;
            int ocode = (int)m_dtRowMst["ocode"];

            int ccode = fbCustomer.GetCodeToInt(0);

            // Get Product
            int pcode = (int)_prodFindedRow["code"];

            double dQtyValue;
            if (isDetailsAlreadyExists)
            {
                dQtyValue = (double)thisDataRow["qty"];
            }
            else
            {
                dQtyValue = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            // When the name cell's editor is open (first product) the name goes through the editor
            // so the grid commits it. Rows filled later in the insert loop get it directly.
            if (_isActiveEditor)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                thisDataRow["pname"] = _prodFindedRow["name"];
            }

            thisDataRow["pcode"] = pcode;
            thisDataRow["pcode1"] = _prodFindedRow["code1"];
            thisDataRow["pcode2"] = _prodFindedRow["code2"];
            thisDataRow["pnorm"] = _prodFindedRow["norm"];

            // Saved rows keep their quantity unchanged.
            if (!isDetailsAlreadyExists)
            {
                thisDataRow["qty"] = dQtyValue;
            }

            return true;
        }

        /// <summary>
        /// Writes the make mode of a saved master at once: first radio 0, otherwise 1.
        /// RefreshMaster's own radio changes are ignored through m_isRefreshMaster.
        /// </summary>
        private void rdoMakeMode1_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex != -1)
            {
                if (m_isRefreshMaster)
                {
                    return;
                }

                int Ivalue = 0;
                if (rdoMakeMode1.IsChecked == true)
                {
                    Ivalue = 0;
                }
                else
                {
                    Ivalue = 1;
                }
                if (!TableBase.ChangedAssign(m_dtRowMst, "makemode", Ivalue))
                {
                    return;
                }
                UpdateMaster("makemode");

            }
        }

        /// <summary>
        /// Mirror of the first radio's handler: when checked the second radio stores 1, otherwise
        /// 0.
        /// </summary>
        private void rdoMakeMode2_Click(object sender, RoutedEventArgs e)
        {
            if (MasterIndex != -1)
            {
                if (m_isRefreshMaster)
                {
                    return;
                }

                int Ivalue = 0;
                if (rdoMakeMode2.IsChecked == true)
                {
                    Ivalue = 1;
                }
                else
                {
                    Ivalue = 0;
                }

                if (!TableBase.ChangedAssign(m_dtRowMst, "makemode", Ivalue))
                {
                    return;
                }
                UpdateMaster("makemode");
            }
        }


        /// <summary>
        /// Creates a blank detail row through the detail helper, at _insertPos or with -1 passed
        /// on. It sets qty to 0 and stamps the login user as creator and updater.
        /// </summary>
        private DataRow AddNewRow(int _insertPos = -1)
        {
            DataRow drNew = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);
            drNew["midx"] = MasterIndex;
            drNew["qty"] = 0;

            drNew["data_creator"] = GVar.LoginUser.UserCode;
            drNew["data_updater"] = GVar.LoginUser.UserCode;

            return drNew;
        }

        /// <summary>
        /// Re-saves every detail row except the blank last one with a progress dialog. Rows that
        /// fail are rolled back, and the master's update stamp is touched afterwards if it is
        /// saved.
        /// </summary>
        private void DataUpdate()
        {
            double MaxSize;
            MaxSize = (m_dtTableDet.Rows.Count - 1);

            ProgressDialog progWin = new ProgressDialog();
            progWin.Show(Owner, Properties.Resources.Str06247, MaxSize);
            // The bound Rows.Count - 1 skips the blank entry row; MaxSize uses the same count so
            // the progress bar ends at its maximum.
            for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++)
            {
                DataRow row1 = m_dtTableDet.Rows[i];
                if (!UpdateDetail(row1, i))
                {
                    row1.RejectChanges();
                }
                progWin.Increase();
            }
            progWin.Close();

            //Mstsave
            if (!m_isNewMaster)
            {
                this.UpdateMaster("data_updated");
            }
        }

        /// <summary>
        /// Enter-driven moves skip columns that cannot be edited.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized)  //XAML 초기화
            {
                return;
            }

            // Only moves caused by Enter are handled; mouse and Tab moves are left alone.
            if (!Keyboard.IsKeyDown(Key.Return) && !this.dataGrid1.IsEnterKeyPressed)
            {
                return;
            }
            // MoveNextCell raises this event again, so a run of locked columns is skipped one by
            // one until an editable column is reached.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                tableView1.MoveNextCell();
            }
        }

        /// <summary>
        /// A column is a stop unless it is missing or its AllowEditing is explicitly False. Default
        /// and True both count as stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool isTabStop = true;
            if (dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }
            // AllowEditing is read as a DefaultBoolean, so only the explicit False state is
            // excluded.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                isTabStop = false;
            }

            return isTabStop;
        }
        #endregion

        #endregion


        //私有方法
        private void fbEmployee_AfterFind(object sender, bool succ)
        {
            // A cancelled employee search changes nothing. For a saved master a changed charge
            // code is written at once; a new slip takes it from the box in InsertMaster.
            if (!succ) return;
            if (this.MasterIndex != -1)
            {
                if (m_isRefreshMaster)
                {
                    return;
                }

                if (!TableBase.ChangedAssign(m_dtRowMst, "charge_code", this.fbEmployee.GetCodeToInt(0)))
                {
                    return;
                }
                UpdateMaster("charge_code");
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Confirming requires INPUT authority.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            ConfirmMain();
        }
        /// <summary>
        /// Confirms the slip after validation and a yes/no question. An UPDATE is run for the midx
        /// of each selected grid row, and the screen is locked if any update changed a row. With no
        /// rows selected nothing is updated and no message appears.
        /// </summary>
        private void ConfirmMain()
        {
            string Query = string.Empty;
            string MidxList = string.Empty;
            
            //기본체크
            if (!Confirm_Validate())
            {
                return;
            }


            //확정 처리
            if (MjLib.MsgBox.ShowYesNo("해당 생산의뢰건을 확정처리 하시겠습니까?", "") == MessageBoxResult.No)
            {
                return;
            }


            // The progress maximum is the number of selected rows, and the dialog advances once
            // per row.
            ProgressDialog progWin = new ProgressDialog();
            progWin.Show(Owner, Properties.Resources.Str08167, dataGrid1.SelectedItems.Count);
            m_sMidxNo = string.Empty;

            foreach (DataRowView row1 in this.dataGrid1.SelectedItems)
            {
                progWin.Increase();
                Thread.Sleep(1);

                // Each detail row carries its master's midx, so rows of the same slip give the
                // same value and the same update.
                MidxList = (row1.Row["midx"]).ToString();
                Query = "UPDATE makerequest_m AS a SET";
                Query = Query + " a.confirm_yn = 1";
                Query = Query + " , a.confirm_date = NOW()";
                Query = Query + " , a.confirm_code = " + GVar.LoginUser.UserCode.ToString();
                // Assigning data_updated and data_updater to themselves keeps them at their
                // current values, so confirming is not recorded as an edit.
                Query = Query + " , a.data_updated = a.data_updated";
                Query = Query + " , a.data_updater = a.data_updater";

                Query = Query + " WHERE";
                Query = Query + " a.midx = " + MidxList;

                // Only updates that changed at least one row add ",midx" to m_sMidxNo; for
                // example, a success for midx 42 adds ",42".
                if (GVar.Db.ExecuteNonQuery(Query) > 0)
                {
                    m_sMidxNo = m_sMidxNo + string.Format(",{0}", MidxList);
                }
            }
            progWin.Close();


            if (m_sMidxNo != string.Empty)
            {
                //당일 마스터 적용

                m_dtRowMst["confirm_yn"] = 1;
                // The local row is marked confirmed and accepted so it matches the database, and
                // the screen is then locked through the same path as a loaded confirmed slip.
                m_dtRowMst.AcceptChanges();
                if (int.Parse(m_dtRowMst["confirm_yn"].ToString()) == 1)
                {
                    lblConfirmYn.Content = "확정";
                    lblConfirmYn.Foreground = Brushes.Blue;
                    m_isReadOnly_Confirm = true;
                    SetReadOnlyConfirm(false);

                    MjLib.MsgBox.ShowInformation("확정처리 되었습니다.");
                }
                else
                {
                    lblConfirmYn.Content = "미확정";
                    lblConfirmYn.Foreground = Brushes.Red;
                    m_isReadOnly_Confirm = false;
                    SetReadOnlyConfirm(true);

                    MjLib.MsgBox.ShowInformation("확정처리를 실패했습니다.");
                }
            }


        }

        #region Confirm Validate

        /// <summary>
        /// Confirmation requires a loaded master table, the grid, and at least one detail row
        /// besides the blank entry row; each failure shows a message and returns false.
        /// </summary>
        private bool Confirm_Validate()
        {
            if (m_dtTableMst == null)
            {
                MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1 == null)
            {
                MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            // A count of one is just the blank entry row, meaning no products are registered.
            if (m_dtTableDet.Rows.Count <= 1)
            {
                MessageBox.Show("등록된 생산의뢰 상품이 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        #endregion
    }
}
