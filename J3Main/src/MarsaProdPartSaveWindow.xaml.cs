/*
 * Edits one header record (code, name, remarks) together with its list of part lines, each naming
 * a product and a quantity. On load, InitControls reads the header row for Code, styles the grid,
 * and binds the part lines through Search_Set, which appends a blank input row at the end. Product
 * picks in the name column fill that blank row and add a new one, so the last table row is kept as
 * the input line. DataSave copies the inputs into the header row, validates them, and inserts or
 * updates the header. SaveProductSet then deletes the stored lines for the code and inserts every
 * grid row except the trailing blank row. m_bTouch records line edits so that closing and
 * validation treat the record as changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Data;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// MarsaProdPartSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MarsaProdPartSaveWindow : Window
    {
        // 코드(품목그룹, 회계계정) 최대길이
        private const int CODE_MAX_LENGTH = 4;

        // db객체
        private BramezaProdPartMTable m_dbObject;
        /// <summary>
        /// Table helper for the part lines: it creates the blank input rows and inserts each line
        /// in SaveProductSet.
        /// </summary>
        private BramezaProdPartDTable m_dbObject_Set;

        // data객체
        private DataTable m_dtTable;
        /// <summary>
        /// Bound as the grid's ItemsSource. Code throughout treats index Rows.Count - 1 as the
        /// blank input row, so that row must stay last.
        /// </summary>
        private DataTable m_dtTable_Set;

        private SaveMode m_saveMode;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Set when a grid cell value changes or a line is deleted. It triggers the unsaved-changes
        /// prompt on close and lets EDIT validation skip the header check.
        /// </summary>
        private bool m_bTouch;
        /// <summary>
        /// Re-entrancy guard for dataview_product_FocusedColumnChanged, whose own focus moves raise
        /// that event again.
        /// </summary>
        private bool m_bChangedFocuse;
        /// <summary>
        /// Fields that column-focus moves may stop on; other columns are skipped by MoveNextCell.
        /// </summary>
        private string[] m_gridTabStops;
        
        /// <summary>
        /// Result of the most recent product find window; null or empty means nothing was picked.
        /// </summary>
        private DataTable m_prodFindedTable;

        // 등록여부
        private string[] m_sCheck;

        #region 멤버변수

        /// <summary>
        /// Key of the header record. "-1" means no stored record yet; DbInsert replaces it with the
        /// inserted key, and the final value is passed to CallerHandler.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Only has an effect in ADDNEW, where it shows the continue-adding checkbox.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Called after each successful save with the final Code and the save mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        
        #endregion

        #region 생성자

        public MarsaProdPartSaveWindow(SaveMode _saveMode) 
        {
            InitializeComponent();
            this.m_saveMode = _saveMode;

            // info
            m_dbObject = new BramezaProdPartMTable(GVar.Db);
            m_dbObject_Set = new BramezaProdPartDTable(GVar.Db);

            // 환경설정
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are keyed by the form config's ID, so they must be loaded after
            // m_cfgForm.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Default for a new record. For EDIT the caller must set Code before the window loads,
            // because InitControls reads it in Window_Loaded.
            Code = "-1";
        }

        #endregion

        #region 윈도우 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading fails, and the window closes, when Code is not an integer, when the query
            // returns null, or in EDIT when no header row matches.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The prompt appears only when the window was not closed by a successful save.
            // AssignData must succeed, and then the header row must show as Modified or the lines
            // must have been touched. The row's changes were accepted after load, so only edits
            // copied in by AssignData make it Modified. Answering No cancels the close.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
                if (AssignData())
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified || m_bTouch)
                        if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }

            // Window settings and grid layout are saved on every close that is not cancelled.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 and F4 without modifiers go through PerformClick, so they take the same path as
            // clicking Save or Delete. Setting Handled keeps the grid from also acting on the key.
            switch (e.Key)
            {
                case Key.F2:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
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
            }
        }

        #endregion

        #region 컨트롤 이벤트

        private void chkCodeAuto_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With auto code, the box is cleared and read-only. AssignData then stores DBNull as
            // the code, and IsValid skips the empty-code check.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly) txtCode.Text = string.Empty;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }

        #endregion

        #region DB관련

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // 환경설정 로드
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
                return false;

            // 컨트롤 초기화
            {
                // Caps the typed code at CODE_MAX_LENGTH (4) characters.
                txtCode.MaxLength = CODE_MAX_LENGTH;
                txtName.MaxLength = 50;
                txtRemarks.MaxLength = 100;
            }

            // 정보 로드
            if (!LoadDataTable(Code))
                return false;

            // Grid style and qty number format are applied before Search_Set binds the lines and
            // appends the blank input row.
            InitSpread();
            Search_Set(Code);

            // 저장모드 확인
            #region 저장모드 확인
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += J3Main.Properties.Resources.Str04012;
                    // GetNewRow supplies the Rows[0] that RefreshData and AssignData read.
                    // Accepting its changes keeps the defaults from counting as unsaved edits in
                    // Window_Closing.
                    m_dbObject.GetNewRow(m_dtTable);

                    // 변경된 상태 해제
                    m_dtTable.Rows[0].AcceptChanges();
                    break;

                case SaveMode.EDIT:
                    // In EDIT, AssignData never copies txtCode back, so the record keeps the key
                    // it was loaded with.
                    this.Title += J3Main.Properties.Resources.Str04013;

                    // 수정일때는 자동코드 버튼 숨김
                    chkCodeAuto.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
            #endregion

            if (!RefreshData())
                return false;

            // 초점
            txtName.Focus();

            // 계속 단가추가
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                // The setting is stored as the text of a bool ("True" or "False") by
                // chkContinueSave_Click. A missing value defaults to "False" and leaves the box
                // unchecked.
                chkContinueSave.Visibility = System.Windows.Visibility.Visible;

                // 값 설정
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                    chkContinueSave.IsChecked = false;
                else
                    chkContinueSave.IsChecked = true;
            }
            else
            {
                chkContinueSave.Visibility = System.Windows.Visibility.Hidden;
            }

            #region 데이터 유무확인
            // Snapshot of each visible row's pcode at load, including the blank input row. IsValid
            // compares the grid against it to tell whether the lines changed.
            m_sCheck = new string[dataGrid.VisibleRowCount];
            for (int i = 0; i < m_sCheck.Length; i++)
            {
                m_sCheck[i] = dataGrid.GetCellValue(i, "pcode").ToString();
            }
            #endregion

            return true;
        }

        private void InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);

            dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            // Only name and qty are tab stops; dataview_product_FocusedColumnChanged skips every
            // other column.
            m_gridTabStops = new string[] { "name", "qty" };
        }

        private bool LoadDataTable(string _code)
        {
            string strSql = string.Empty;

            int nCode;
            // Code is parsed first, so only its integer form is placed in the WHERE clause. Text
            // that is not a number fails the load.
            if (!int.TryParse(_code, out nCode))
                return false;

            // The two employee joins supply the creator and updater names that RefreshData shows.
            strSql += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            strSql += string.Format(" FROM {0} as a ", m_dbObject.TableName);
            strSql += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            strSql += " LEFT JOIN employees as c ON a.data_creator = c.code ";
            strSql += " WHERE a.code = " + nCode.ToString();

            if ((m_dtTable = GVar.Db.GetDataTable(strSql)) == null)
                return false;
            // In ADDNEW an empty result is accepted: the query still gives the column layout, and
            // GetNewRow adds the row.
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
                return false;
            
            return true;
        }

        private bool RefreshData()
        {
            // Requires a row at index 0: in EDIT it comes from the query, in ADDNEW from
            // GetNewRow.
            DataRow dtRow = m_dtTable.Rows[0];

            txtCode.Text = dtRow["code"].ToString();
            txtName.Text = dtRow["name"].ToString();
            txtRemarks.Text = dtRow["remarks"].ToString();

            // Audit fields are shown only for a stored record. The dates are formatted as
            // year-month-day hours:minutes:seconds, and the user code appears in parentheses after
            // the name.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtRow["data_created"]);
                txtDataCreatorName.Text = dtRow["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", dtRow["data_creator"]);

                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtRow["data_updated"]);
                txtDataUpdaterName.Text = dtRow["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", dtRow["data_updater"]);
            }

            return true;
        }

        #region 조회 SQL문

        private string GetSqlSelect_Set()
        {
            string sSql = string.Empty;

            // The inner join adds the product's name, norm, code1 and code2 for display. A line
            // whose pcode has no product_m row is not returned.
            sSql = " SELECT"
                + " s.code, s.seq, s.pcode, s.qty, m.name, m.norm, m.code1, m.code2,"
                + " s.data_created, s.data_creator, s.data_updated, s.data_updater"
                + " FROM marsa_prod_part_d AS s"
                + " INNER JOIN product_m AS m ON s.pcode = m.code";

            return sSql;
        }

        #endregion

        private void Search_Set(string _code)
        {
            string strSql = string.Empty;
            strSql = GetSqlSelect_Set();

            string whereSql = string.Empty;

            int nCode;
            // If Code is not an integer, TryParse leaves nCode at 0, and lines are queried for
            // code 0.
            int.TryParse(_code, out nCode);

            // 부품코드로 조회
            whereSql += string.Format(" AND s.code = {0}", nCode);

            // Each condition begins with " AND", and Substring(4) removes it. For example, " AND
            // s.code = 5" becomes " s.code = 5" after WHERE.
            if (whereSql != string.Empty)
                strSql += " WHERE" + whereSql.Substring(4);

            // 정렬 : 입력순서대로
            strSql += " ORDER BY s.seq";

            // The previous table is disposed before it is replaced, as happens when ContinueAddNew
            // reloads the lines.
            if (m_dtTable_Set != null)
                m_dtTable_Set.Dispose();

            m_dtTable_Set = GVar.Db.GetDataTable(strSql);

            this.dataGrid.ItemsSource = m_dtTable_Set;
            
            //엶데이트 협조전과는 달리 부품 코드를 입력해야하므로 
            //추가 입력라인이 미리 생성되게끔 AddEmptyRow_Set 함수를 실행해줌
            AddEmptyRow_Set();
        }
        
        /// <summary>
        /// 부품의 gird 빈 행 추가, 부품의 seq역시 추가해줌
        /// </summary>
        private void AddEmptyRow_Set()
        {
            // seq is taken from the row count at this point. SaveProductSet renumbers every line
            // from 1 on save, so this value only orders the lines on screen.
            DataRow dtRow = m_dbObject_Set.GetNewRow(m_dtTable_Set);
            dtRow["seq"] = m_dtTable_Set.Rows.Count;
            dtRow["qty"] = 1;          //수량, 별도 입력이 없으면 1로 입력됨
            // Creator and updater are set to the current user here, and again for every line in
            // SaveProductSet.
            dtRow["data_creator"] = GVar.LoginUser.UserCode;
            dtRow["data_updater"] = GVar.LoginUser.UserCode;
        }

        #region DB저장

        private void DataSave() 
        {
            // Moving focus to the Save button takes it away from any text box or open grid editor
            // before AssignData reads the values.
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }
            
            // INPUT -> DATA
            if (!AssignData())
                return;

            // 데이터 유효성 검사
            if (!IsValid())
                return;

            // Stays false for a mode other than ADDNEW or EDIT, which is reported as a save
            // failure.
            bool bValue = false;

            #region DB작업
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bValue = DbInsert();
                    break;

                case SaveMode.EDIT:
                    bValue = DbUpdate();
                    break;
            }
            #endregion
            if (!bValue)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            // Lines are saved only after the header succeeds. In ADDNEW, DbInsert sets the Code
            // that the lines are stored under.
            if (!SaveProductSet())  
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner);
            
            if (CallerHandler != null)
                CallerHandler(Code, m_saveMode);

            // 계속추가
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                // With continue checked in ADDNEW, the window resets for another new record.
                // Otherwise, DialogResult true closes it and bypasses the unsaved-changes prompt.
                ContinueAddNew();
                return;
            }

            // 창 닫기
            this.DialogResult = true;
        }

        private void ContinueAddNew()
        {
            // 다음 등록을 위해 초기화
            this.Code = "-1";
            // The grid lines are reloaded for the empty code, so the next new set starts with only
            // the blank input line.
            Search_Set(this.Code);
            // The header table is emptied and given a fresh row whose changes are accepted,
            // matching the ADDNEW setup in InitControls.
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);

            // 변경된 상태 해제
            m_dtTable.Rows[0].AcceptChanges();

            if (!RefreshData())
            {
                Close();
                return;
            }

            // 초점
            this.txtName.Focus();
        }

        /// <summary>
        /// Copies the text boxes into header row 0 through TableBase.ChangedAssign. The code is
        /// copied only in ADDNEW, while name and remarks are copied in both modes.
        /// </summary>
        private bool AssignData()
        {
            DataRow dtRow = m_dtTable.Rows[0];
            
            if (m_saveMode == SaveMode.ADDNEW) 
            {
                // An empty code is stored as DBNull, as with the auto-code option. A value that is
                // not numeric is not assigned, and AssignData returns false.
                int nCode;
                if (this.txtCode.Text == string.Empty) 
                    TableBase.ChangedAssign(dtRow, "code", DBNull.Value);
                else if (int.TryParse(this.txtCode.Text, out nCode))
                    TableBase.ChangedAssign(dtRow, "code", nCode);
                else
                    return false;
            }

            TableBase.ChangedAssign(dtRow, "name", this.txtName.Text);
            TableBase.ChangedAssign(dtRow, "remarks", this.txtRemarks.Text);

            return true;
        }

        private bool IsValid()
        {
            bool bIsValid = false;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                // 코드입력
                if (!txtCode.IsReadOnly)
                {
                    // A typed code must not be empty unless auto code made the box read-only.
                    if (ControlsUtil.IsEmptyControl(txtCode, J3Main.Properties.Resources.Str00270))
                        return false;
                }
                bIsValid = m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]);
            }
            else if (m_saveMode == SaveMode.EDIT)
            {
                // In EDIT, a touched grid bypasses the header's IsValidInput check.
                if (m_bTouch)
                    bIsValid = true;
                else
                    bIsValid = m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]);
            }

            // A count of 1 means only the blank input row exists, so no part line was entered. At
            // least one line is required.
            if (m_dtTable_Set.Rows.Count == 1)
            {
                MessageBox.Show("부자재는 최소 한개이상 등록되어야 합니다!", J3Main.Properties.Resources.Str01055);
                this.dataGrid.Focus();
                return false;
            }

            if (!bIsValid)
            {
                #region 기존 데이터 확인
                // When the header check failed, any change to the lines against the load-time
                // snapshot still lets the save proceed. For example, 2 lines plus the blank row
                // give a snapshot of 3; adding a line makes 4 visible rows and returns true. A
                // different pcode at the same position also returns true.
                if (m_sCheck.Length != this.dataGrid.VisibleRowCount)
                {
                    return true;
                }
                else
                {
                    for (int i = 0; i < m_sCheck.Length; i++)
                    {
                        if (m_sCheck[i] != dataGrid.GetCellValue(i, "pcode").ToString())
                            return true;
                    }
                }
                #endregion

                // 에러 메시지
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);

                // 초점
                var ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                // Focus moves to the control bound to the field that failed validation, if one is
                // found and can take focus.
                if (ctrl != null && ctrl.Focusable)
                    ctrl.Focus();

                return false;
            }

            return true;
        }

        private bool DbInsert()
        {
            // Creator and updater are both the current user for a new header.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            if (!m_dbObject.InsertRow(m_dtTable.Rows[0]))
                return false;

            // Code is read back from the row after InsertRow. Whatever code the insert left there,
            // including one generated for auto code, becomes the key SaveProductSet uses.
            this.Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        private bool DbUpdate()
        {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        #endregion
        #endregion

        private void chkContinueSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stores "True" or "False", which InitControls reads back to restore the checkbox.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        #region 부자재 관련

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            GridControl grid = dataGrid;

            // The row handle is converted to a list index because the table is indexed by list
            // position, not by the grid's display order.
            var nIdx = grid.GetListIndexByRowHandle(grid.View.FocusedRowHandle);

            // The last index is the blank input row, so it cannot be deleted; a message is shown
            // instead.
            if (nIdx != this.m_dtTable_Set.Rows.Count - 1)
            {
                m_dtTable_Set.Rows.RemoveAt(nIdx);

                m_bTouch = true;
            }
            else
                MessageBox.Show(J3Main.Properties.Resources.Str05972, J3Main.Properties.Resources.Str01055);
        }

        private void name_Validate_product(object sender, GridCellValidationEventArgs e)
        {
            DataRow dtRow = m_dtTable_Set.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            int nIdx = dataGrid.GetListIndexByRowHandle(e.RowHandle);
            
            // Multi-select in the find window is offered only when the focused row's code converts
            // to 0 or less, as with a row that has no stored header code.
            bool b = GMod.ConvertToInt(dtRow["code"].ToString()) > 0;
            
            // A PC setting read with bool.Parse chooses the informal find window. bool.Parse
            // throws if the stored text is not a bool.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var _param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _param.Ocode = GVar.LoginUser.OfficeCode;
                _param.IsShowSetData = false;
                _param.IsAllowMultiSelect = !b;

                IFindBox finder = new ProductTable.DataFind();

                this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, _param, Window.GetWindow(this));
            }
            else
            {
                    var _param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    _param.Ocode = GVar.LoginUser.OfficeCode;
                    _param.IsShowSetData = false;
                    _param.IsAllowMultiSelect = !b;
                    
                    IFindBox finder = new ProductTable.DataFind();

                    this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(finder, _param, Window.GetWindow(this));
            }

            if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
            {
                bool _isActiveEditor = false;
                int idx = 0;

                // A single pick is flagged so it can be completed in the open editor.
                if (this.m_prodFindedTable.Rows.Count == 1)
                {
                    _isActiveEditor = true;
                }

                do
                {
                    // Each pick fills the row at nIdx. A new blank row is appended only when the
                    // trailing blank row was filled, and the next pick lands on the trailing blank
                    // row. If a duplicate is found, the picks already placed are kept and the rest
                    // are dropped.
                    if (!InputProduct(nIdx, this.m_prodFindedTable.Rows[idx], _isActiveEditor, idx))
                    {
                        dataGrid.View.HideEditor();
                        if (dataGrid.IsEnterKeyPressed)
                            dataGrid.StayCurrentCell(e);
                        return;
                    }
                    // Example: rows 0 and 1 hold lines, row 2 is blank and focused, and 3 products
                    // are picked. Pick 1 fills row 2 and adds blank row 3; pick 2 fills row 3 and
                    // adds row 4; pick 3 fills row 4 and adds row 5. The result is three new lines
                    // plus the blank row.
                    if (nIdx == m_dtTable_Set.Rows.Count - 1)
                        AddEmptyRow_Set();
                    idx++;
                    nIdx = m_dtTable_Set.Rows.Count - 1;

                    if (this.m_prodFindedTable == null)
                        return;
                }
                while (idx < this.m_prodFindedTable.Rows.Count);
            }
            else
            {
                // With no pick, the editor is closed, and Enter keeps the current cell instead of
                // moving on.
                dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed)
                    dataGrid.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// 상품에서 라인으로 입력 갱신
        /// </summary>
        /// <param name="_listindex">라인</param>
        /// <param name="_prodFindedRow">상품 정보</param>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor, int _idx)
        {
            DataRow dtRow = m_dtTable_Set.Rows[_listindex];
            
            // A product already present on any line, including the row being filled, is rejected.
            if (!Check_ProductCode(_prodFindedRow["code"].ToString()))
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05374, J3Main.Properties.Resources.Str01055);
                // 여기서 return값이 false이면 edit값이 유지되서 엑셀 복사했을 때, 잘못된 value값 입력될 우려 있음.
                dataGrid.View.HideEditor();
                return false;
            }

            // The first pick writes the name through the open editor of the cell being validated.
            // Later picks write directly into their rows, which have no editor open.
            if (_idx == 0)
                this.dataGrid.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            else
                dtRow["name"] = _prodFindedRow["name"];
            
            dtRow["norm"] = _prodFindedRow["norm"];
            // pcode decides whether SaveProductSet inserts the row and is what Check_ProductCode
            // compares against.
            dtRow["pcode"] = _prodFindedRow["code"];

            dtRow["code1"] = _prodFindedRow["code1"];
            dtRow["code2"] = _prodFindedRow["code2"];

            return true;
        }

        private bool Check_ProductCode(string _code)
        {
            // Compares the text of each row's pcode, so an empty pcode matches only an empty code.
            for (int i = 0; i < m_dtTable_Set.Rows.Count; i++)
                if (m_dtTable_Set.Rows[i]["pcode"].ToString() == _code)
                    return false;

            return true;
        }

        /// <summary>
        /// 상품 그리드의 값이 변경되었을 때
        /// </summary>
        private void dataview_product_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            DataRow dtRow = m_dtTable_Set.Rows[dataGrid.GetListIndexByRowHandle(e.RowHandle)];
            
            if (e.OldValue == e.Value)
                return;

            // Any changed cell marks the lines as touched, which affects the close prompt and EDIT
            // validation.
            m_bTouch = true;

            if (dtRow["pcode"].ToString() != "" || dtRow["pcode"].ToString() != string.Empty)
            {
                AssignData_Set(dtRow);
                return;
            }
        }


        /// <summary>
        /// Passes pcode, seq and qty through TableBase.ChangedAssign with their current values.
        /// </summary>
        private bool AssignData_Set(DataRow dtRow)
        {
            // 기본정보
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["pcode"]);
            TableBase.ChangedAssign(dtRow, "seq", dtRow["seq"]);
            TableBase.ChangedAssign(dtRow, "qty", dtRow["qty"]);

            return true;
        }
        
        private void dataview_product_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string key = string.Empty;

                // Only the name column is handled.
                if (new string[] { "name" }.Contains(dataGrid.CurrentColumn.FieldName) == false)
                    return;

                string currentValue = string.Empty;
                string currentEditValue = string.Empty;

                if (dataGrid.GetFocusedValue() != null)
                    currentValue = dataGrid.GetFocusedValue().ToString();

                if (dataGrid.View.ActiveEditor != null && dataGrid.View.ActiveEditor.EditValue != null)
                    currentEditValue = dataGrid.View.ActiveEditor.EditValue.ToString();

                // On Enter in an empty name cell with an open editor, the editor value is set to 1
                // and then back to empty, so the cell ends up empty.
                if (currentValue == string.Empty && currentEditValue == string.Empty && dataGrid.View.ActiveEditor != null) //신규
                {
                    dataGrid.View.ActiveEditor.EditValue = 1;
                    dataGrid.View.ActiveEditor.EditValue = string.Empty;
                }
            }

        }

        private void dataview_product_GotFocus(object sender, RoutedEventArgs e)
        {
            // When only the blank input row exists, focusing the grid opens its editor at once, so
            // typing goes straight into the cell.
            if (m_dtTable_Set != null && m_dtTable_Set.Rows.Count == 1 && dataview_product.ActiveEditor == null)
            {
                dataview_product.ShowEditor();
            }
        }

        private void dataview_product_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            #region 만약 새로인터 키 조작으로 변동하는 포커스라면..?
            // Nothing is done when either the old or the new column is null.
            if (e.NewColumn == null || e.OldColumn == null)
                return;

            // Setting the focused row, CurrentColumn or MoveNextCell below raises this handler
            // again. The flag makes those nested calls return immediately.
            if (m_bChangedFocuse)
                return;
            m_bChangedFocuse = true;

            // Leaving qty jumps to the next row's name column, so entry continues line by line.
            if (e.OldColumn.Name == "col_qty")
            {
                this.dataGrid.View.FocusedRowHandle = this.dataGrid.View.FocusedRowHandle + 1;
                this.dataGrid.CurrentColumn = this.dataGrid.Columns["name"];
                this.dataGrid.View.Focus();
            }
            else if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview_product.MoveNextCell();
            }

            m_bChangedFocuse = false;
            #endregion
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            // With no tab-stop list, as before InitSpread runs, every column counts as a stop.
            if (m_gridTabStops == null)
                return true;

            return m_gridTabStops.Contains(_fieldName);
        }
        #endregion

        #region Validate()

        /// <summary>
        /// 부품 데이터 저장, 
        /// 상품정보의 저장동작은 하위 부품테이블을 Delete하고 해당 Grid를 갱신하여 Insert하는 방식으로 이루어짐
        /// </summary>
        /// <returns></returns>
        private bool SaveProductSet()
        {
            bool bResult = false;
            string sSql = string.Empty;

            // DbInsert has already set Code in ADDNEW, so the delete runs in both modes. Only the
            // "-1" placeholder skips it. int.Parse throws if Code is not an integer.
            if (Code != "-1")
            {
                sSql = string.Empty;

                sSql = @" DELETE FROM marsa_prod_part_d WHERE";

                sSql += " code  = " + int.Parse(Code).ToString();

                if (GVar.Db.ExecuteNonQuery(sSql) < 0)
                    return false;
            }

            int nGridRows = 0;
            // Count - 1 leaves out the trailing blank input row.
            nGridRows = m_dtTable_Set.Rows.Count - 1;

            for (int nRow = 0; nRow < nGridRows; nRow++)
            {
                DataRow dtRow;
                dtRow = m_dtTable_Set.Rows[nRow];
                // seq is renumbered in grid order. For example, after the middle one of three
                // lines is deleted, the remaining two get seq 1 and 2.
                TableBase.ChangedAssign(dtRow, "seq", (nRow + 1));

                // Lines added in this session have no header code yet and are given the current
                // Code.
                if (dtRow["code"].ToString() == "")
                {
                    TableBase.ChangedAssign(dtRow, "code", this.Code);
                }
                m_dtTable_Set.Rows[nRow]["data_creator"] = GVar.LoginUser.UserCode;
                m_dtTable_Set.Rows[nRow]["data_updater"] = GVar.LoginUser.UserCode;

                // Rows without a pcode are skipped. If no row has one, bResult stays false and
                // DataSave reports a save failure.
                if (m_dtTable_Set.Rows[nRow]["pcode"].ToString() != string.Empty)
                {
                    if (!m_dbObject_Set.InsertRow(m_dtTable_Set.Rows[nRow]))
                    {
                        // The loop stops at the first failed insert; lines inserted before it
                        // remain stored.
                        bResult = false;
                        break;
                    }
                    else
                        bResult = true;
                }
            }
            return bResult;
        }
        #endregion
    }
}
