/*
 * Links bank-book accounts to the employees of one office. Choosing an office and querying fills
 * the employee grid. Focusing an employee stores its code in m_iEcode and reloads the account
 * grid, where each account carries a regist flag that is 1 when a bankbook_x_employees row exists
 * for that employee. Toggling one regist cell inserts or deletes that single mapping, the
 * select-all checkbox does the same for every listed account, and the delete button removes every
 * mapping inside the office. Every account query, insert and delete reads m_iEcode, and -1 there
 * means no employee, which empties the account list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjLib.DB;
using DevExpress.Xpf.Printing;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BankBookXEmpSaveWindow.xaml에 대한 상호 작용 논리 :
    /// 사원계좌정보 등록/해제
    /// </summary>
    public partial class BankBookXEmpSaveWindow : Window
    {
        #region 멤버변수

        private J3Main.DbObject.BankBookAccountsLinkTable m_dbObject;

        /// <summary>
        /// Accounts listed for the focused employee; each refresh disposes and replaces it, and its
        /// regist column drives both the row checkboxes and the select-all checkbox.
        /// </summary>
        private DataTable m_dtTable_Bankbook = null; // 계좌목록
        /// <summary>
        /// Employees of the selected office, rebuilt by every employee query and keyed on code.
        /// </summary>
        private DataTable m_dtTable_Emp = null; // 직원목록

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private int m_iNidx;
        /// <summary>
        /// Code of the employee focused in the employee grid, or -1 when none; all mapping inserts,
        /// deletes and the account query filter on it.
        /// </summary>
        private int m_iEcode;

        /// <summary>
        /// Name of the 0/1 column the account query computes; the same name is used to read and
        /// write the grid's checkbox cell and the DataRow value.
        /// </summary>
        private const string REGIST_FIELD_NAME = "regist";

        /// <summary>
        /// Each search window turns the search text into an extra WHERE fragment for its own grid's
        /// query.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow_Emp;
        private FindSetupWindow m_FindSetupWindow_Bankbook;

        #endregion

        #region 생성자
        /// <summary>
        /// BankBookXEmpSaveWindow 생성자
        /// </summary>
        public BankBookXEmpSaveWindow()
        {
            InitializeComponent();

            m_dbObject = new BankBookAccountsLinkTable(GVar.Db);

            // The form config is keyed by the class name and the grid config by the form config's
            // ID, so both grids share one grid config object.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Starting at -1 means the first account refresh only clears the account table instead
            // of querying.
            m_iNidx = -1;
            m_iEcode = -1;

            // Both search windows are given the same "_FindSetup" config key, so they load and
            // store their recent settings under one name.
            m_FindSetupWindow_Emp = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_FindSetupWindow_Bankbook = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }
        #endregion 생성자

        #region 이벤트 처리기

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any control is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            if (!InitControls())
            {
                this.Close();
            }
            InitSpread();

            // The office combo gets no blank top item and preselects the login user's office, so
            // every query has an office value to filter on.
            FillComboBoxUtil.Fill(cmbOffice,
                J3Main.DbObject.OfficesTable.GetFillComboBoxData(false),
                FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
        }

        /// <summary>
        /// 그리드 초기화
        /// </summary>
        private void InitSpread()
        {
            dataGrid_bankbook.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.NORMAL);

            dataGrid_emp.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.NORMAL);
        }

        /// <summary>
        /// ContentRendered comes after Loaded, so the office combo is already filled when this
        /// first employee query runs.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 조회
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves form settings and both grid layouts, then closes the two search windows, which are
        /// separate windows and would otherwise stay alive.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid_bankbook.MjSaveLayout();
            dataGrid_emp.MjSaveLayout();

            m_FindSetupWindow_Emp.Close();
            m_FindSetupWindow_Bankbook.Close();
        }

        /// <summary>
        /// 단축키 처리
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F4 deletes mappings, F5 queries and Escape closes, each only without modifier keys;
            // marking the key handled keeps the grids from also acting on it.
            switch (e.Key)
            {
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

        #region 버튼

        /// <summary>
        /// 직원 조회 버튼
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The inner joins drop any employee whose office or department code has no matching
            // row.
            string sql = "SELECT a.code, a.name, o.comp_name AS oname, d.name AS dname";
            sql += " FROM employees AS a ";
            sql += " INNER JOIN offices AS o ON a.ocode = o.code";
            sql += " INNER JOIN depart AS d ON a.deptcode = d.code";
            // Every clause starts with " AND", and Substring(4) strips the first one, e.g. " AND
            // a.ocode = 3 AND a.code > 0" becomes " WHERE a.ocode = 3 AND a.code > 0".
            string condition = string.Empty;
            condition += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            // Excludes codes of zero or less, auth group 1 and hidden employees.
            condition += " AND a.code > 0 ";
            condition += " AND a.auth_group_code <> 1 ";
            condition += " AND a.hidden = 0 ";
            
            // The search text is applied only when at least one search column is ticked in the
            // search window; otherwise it is ignored.
            if (!String.IsNullOrEmpty(txtFind_Emp.Text) && m_FindSetupWindow_Emp.SelCount() > 0)
            {
                condition += " AND (" + m_FindSetupWindow_Emp.GetSQL(txtFind_Emp.Text) + ") ";
            }
            // The office clause is always added, so this branch always runs.
            if (condition != string.Empty)
            {
                sql += " WHERE" + condition.Substring(4);
            }

            // The old table is disposed before the new result is bound to the grid.
            if (m_dtTable_Emp != null)
            {
                m_dtTable_Emp.Dispose();
            }

            m_dtTable_Emp = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Emp, "code");

            dataGrid_emp.ItemsSource = m_dtTable_Emp;

            // An empty result shows a floating message; otherwise focus moves into the employee
            // grid.
            if (m_dtTable_Emp.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTable_Emp.Rows.Count > 0)
            {
                dataGrid_emp.View.Focus();
            }
        }

        /// <summary>
        /// 사원계좌정보삭제
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataDelete();
        }

        /// <summary>
        /// 사원계좌정보삭제 처리
        /// </summary>
        /// <returns>성공: true, 실패: false</returns>
        private bool DataDelete()
        {
            // Answering No returns false without touching any data.
            if (MsgBox.ShowYesNo(Properties.Resources.Str10272, Properties.Resources.Str10271, false) == MessageBoxResult.No)
            {
                return false;
            }

            // MySQL-style multi-table DELETE that removes only bankbook_x_employees rows (alias a)
            // whose employee and account both belong to the selected office, for every employee
            // there and not just the focused one.
            string sDeleteQuery = "DELETE a";
            sDeleteQuery += " FROM bankbook_x_employees AS a ";
            sDeleteQuery += " INNER JOIN employees AS e ON a.ecode = e.code ";
            sDeleteQuery += " INNER JOIN bankbook AS b ON a.nidx = b.nidx ";
            sDeleteQuery += " WHERE e.ocode = " + cmbOffice.SelectedValue?.ToString();
            sDeleteQuery += " AND b.ocode = " + cmbOffice.SelectedValue?.ToString();

            // Only a result of -1 counts as failure, and it suppresses the success message; the
            // account list still reloads and true is returned either way.
            if (GVar.Db.ExecuteNonQuery(sDeleteQuery) != -1)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }

            // Reloads so the focused employee's regist flags show the deletion.
            RefreshData_Bankbook();

            // 직원 그리드에 포커스 주기
            dataGrid_emp.View.Focus();

            return true;
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 계좌목록에서 현재보이는 계좌 모두(선택된계좌가 아님) 등록/해제하기
        /// </summary>
        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // With no account rows (no employee focused, or nothing matched), the checkbox is
            // reset and a message is shown.
            if (m_dtTable_Bankbook == null || m_dtTable_Bankbook.Rows.Count == 0)
            {
                chkSelectAll.IsChecked = false;
                MsgBox.ShowInformation(Properties.Resources.Str05211);
                return;
            }

            // The wait cursor is set back to the arrow on every exit path below.
            this.Cursor = Cursors.Wait;

            // IsChecked already holds the new state when Click fires: checked means register all
            // and unchecked means remove all, and answering No restores the previous state.
            if (chkSelectAll.IsChecked == true) // 전체등록
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05216 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str00468) == MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = false;
                    this.Cursor = Cursors.Arrow;
                    return;
                }
                // Same caption RefreshData_Bankbook sets when every account is registered; the
                // refresh after DataRegistAll sets the final caption anyway.
                chkSelectAll.Content = Properties.Resources.Str05215;
                DataRegistAll(true);
            }
            else // 전체해제
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05217 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str05215) == MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = true;
                    this.Cursor = Cursors.Arrow;
                    return;
                }
                chkSelectAll.Content = Properties.Resources.Str00468;
                DataRegistAll(false);
            }

            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region 사원계좌맵핑 데이터 조작 함수
        /// <summary>
        /// 계좌목록에서 현재보이는 계좌 모두(선택된계좌가 아님) 등록/해제
        /// </summary>
        /// <param name="_isAdd"></param>
        private void DataRegistAll(bool _isAdd)
        {
            // Picks the progress message for registering or removing.
            string sMessage = string.Empty;

            if (_isAdd)
            {
                sMessage = Properties.Resources.Str05207;
            }
            else
            {
                sMessage = Properties.Resources.Str05206;
            }

            ProgressDialog pg = new ProgressDialog();
            // The progress maximum is the row count, and the loop calls Increase once per row.
            pg.Show(this.Owner, sMessage, m_dtTable_Bankbook.Rows.Count);

            // Only rows whose flag differs from the target are touched, e.g. 5 rows with 2
            // registered: registering all inserts 3 and removing all deletes 2, so no duplicate
            // insert is attempted.
            for (int i = 0; i < m_dtTable_Bankbook.Rows.Count; i++)
            {
                // The query returns regist as 0 or 1, and rows edited by DataAdd_Bankbook or
                // DataDelete_Bankbook hold true or false; Convert.ToBoolean accepts both.
                bool bRegist = Convert.ToBoolean(m_dtTable_Bankbook.Rows[i][REGIST_FIELD_NAME]);

                if (_isAdd && !bRegist)
                {
                    DataAdd_Row_Bankbook(m_dtTable_Bankbook.Rows[i]);
                }
                else if (!_isAdd && bRegist)
                {
                    DataDelete_Row_Bankbook(m_dtTable_Bankbook.Rows[i]);
                }

                // A failed row shows its own message but the loop goes on to the next row.
                pg.Increase();
            }

            pg.Close();

            // Reloads from the database instead of editing rows, so flags and the select-all state
            // reflect what was actually stored.
            RefreshData_Bankbook();
        }

        /// <summary>
        /// 계좌목록 갱신
        /// </summary>
        private void RefreshData_Bankbook()
        {
            // With no employee, the table is cleared in place: the grid keeps its source and the
            // select-all checkbox is left as it was.
            if (m_iEcode == -1)
            {
                if (m_dtTable_Bankbook != null)
                {
                    m_dtTable_Bankbook.Clear();
                }
            }
            else
            {
                string sQuery = "SELECT a.nidx, a.name, a.acntnumber, b.name as bankalias";
                // The employee filter sits in the LEFT JOIN's ON clause, so every account is kept
                // and regist is 1 only when this employee has a mapping; in WHERE it would drop
                // unmapped accounts.
                sQuery += ", IF(ISNULL(be.nidx), 0, 1) as regist ";
                sQuery += " FROM bankbook AS a ";
                sQuery += " INNER JOIN bank AS b ON a.bankcode = b.code";
                sQuery += " LEFT JOIN bankbook_x_employees AS be ON a.nidx = be.nidx ";
                sQuery += " AND be.ecode = " + m_iEcode.ToString();

                string sCondition = string.Empty;
                sCondition += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                // Only accounts of the selected office with buse = 1 that are not hidden are
                // listed.
                sCondition += " AND a.buse = 1";
                sCondition += " AND a.hidden = 0";
                if (!String.IsNullOrEmpty(txtFind_Bankbook.Text) && m_FindSetupWindow_Bankbook.SelCount() > 0)
                {
                    sCondition += " AND (" + m_FindSetupWindow_Bankbook.GetSQL(txtFind_Bankbook.Text) + ")";
                }
                if (sCondition != string.Empty)
                {
                    sQuery += " WHERE" + sCondition.Substring(4);
                }
                sQuery += " ORDER BY a.nidx ";

                if (m_dtTable_Bankbook != null)
                {
                    m_dtTable_Bankbook.Dispose();
                }

                m_dtTable_Bankbook = GVar.Db.GetDataTable(sQuery);
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Bankbook, "code");
                dataGrid_bankbook.ItemsSource = m_dtTable_Bankbook;

                if (m_dtTable_Bankbook != null && m_dtTable_Bankbook.Rows.Count > 0)
                {
                    // All() is true only when every row is 1, e.g. flags 1,1,0 give false, so the
                    // checkbox shows registration is not complete.
                    bool bAllChecked = m_dtTable_Bankbook.AsEnumerable().All(row => Convert.ToInt32(row[REGIST_FIELD_NAME]) == 1);
                    chkSelectAll.IsChecked = bAllChecked;
                    if (chkSelectAll.IsChecked == true)
                    {
                        chkSelectAll.Content = Properties.Resources.Str05215;
                    }
                    else
                    {
                        chkSelectAll.Content = Properties.Resources.Str00468;
                    }

                }
                else
                {
                    // An empty result resets the checkbox to unchecked with the register caption.
                    chkSelectAll.IsChecked = false;
                    chkSelectAll.Content = Properties.Resources.Str00468;
                }
            }
        }

        /// <summary>
        /// 사원계좌맵핑 신규레코드 입력
        /// </summary>
        /// <param name="_nRow">신규레코드</param>
        /// <returns>성공: true, 실패: false</returns>
        private bool DataAdd_Row_Bankbook(DataRow _nRow)
        {
            // Inserts without an existence check; its only caller, DataRegistAll, already skips
            // rows whose flag is set.
            string sQuery = "INSERT INTO bankbook_x_employees (nidx, ecode, data_created, data_creator) ";
            sQuery += " VALUES ( " + _nRow["nidx"].ToString() + ", " + m_iEcode.ToString() + ", NOW(), " + GVar.LoginUser.UserCode.ToString() + " )";

            // Zero or fewer affected rows shows a message and returns false; DataRegistAll ignores
            // the return value.
            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str10268);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 사원계좌맵핑 신규레코드 입력
        /// </summary>
        /// <param name="_rowIndex">신규레코드의 그리드 rowIndex</param>
        /// <returns>성공: true, 실패: false</returns>
        private bool DataAdd_Bankbook(int _rowIndex)
        {
            // 먼저 데이타베이스에 입력이 되어 있는지를 검증
            if (DataExist(true, _rowIndex) == null)
            {
                // DataExist returns null, after its own message, when this mapping already exists,
                // so nothing is inserted.
                return false;
            }

            string sQuery = "INSERT INTO bankbook_x_employees (nidx, ecode, data_created, data_creator) ";
            // The account key comes from the grid row handle through GetRowKeySetTable rather than
            // from a DataRow.
            sQuery += " VALUES ( " + GetRowKeySetTable(_rowIndex) + ", " + m_iEcode.ToString() + ", NOW(), " + GVar.LoginUser.UserCode.ToString() + " )";

            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str10268);
                return false;
            }

            // 체크 처리하기
            dataGrid_bankbook.SetCellValue(_rowIndex, REGIST_FIELD_NAME, true);
            // The grid cell and its backing DataRow are both set to true, and AcceptChanges makes
            // that value the row's original value so the table holds no pending edit.
            DataRow dataRow = GetDataRow_Bankbook(_rowIndex);
            dataRow[REGIST_FIELD_NAME] = true;
            dataRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 사원계좌맵핑 정보 존재하는지 검증
        /// </summary>
        /// <param name="_isAdd">등록일때 true</param>
        /// <param name="_rowIndex">그리드에서 선택된 rowIndex</param>
        /// <returns>사원계좌맵핑 키 또는 정보없으면 null</returns>
        private string DataExist(bool _isAdd, int _rowIndex)
        {
            // Looks up the mapping for the focused employee and the account under the given grid
            // row handle.
            string sQuery = "SELECT nidx FROM bankbook_x_employees WHERE ecode = " + m_iEcode.ToString();
            sQuery += " AND nidx = " + GetRowKeySetTable(_rowIndex);

            DataTable dt = GVar.Db.GetDataTable(sQuery);

            // For adding, an existing row means null (with a message) and an empty string means go
            // ahead; for removing, a missing row means null and otherwise the stored nidx is
            // returned.
            if (_isAdd)
            {
                if (dt.Rows.Count >= 1)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str10269);
                    return null;
                }
                return "";
            }
            else
            {
                if (dt.Rows.Count <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str10270);
                    return null;
                }
                return dt.Rows[0]["nidx"].ToString();
            }
        }

        /// <summary>
        /// 사원계좌맵핑 레코드 삭제
        /// </summary>
        /// <param name="_nRow">삭제할 계좌 레코드</param>
        /// <returns>성공: true, 실패: false</returns>
        private bool DataDelete_Row_Bankbook(DataRow _nRow)
        {
            // Deletes by the row's nidx together with m_iEcode; zero or fewer affected rows shows
            // a message and returns false.
            if (GVar.Db.ExecuteDeleteN("bankbook_x_employees", "nidx", _nRow["nidx"].ToString(), "ecode", m_iEcode) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str10268);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 사원계좌맵핑 레코드 삭제 처리
        /// </summary>
        /// <param name="_rowIndex">삭제여부의 그리드 rowIndex</param>
        /// <returns>성공: true, 실패: false</returns>
        private bool DataDelete_Bankbook(int _rowIndex)
        {
            // Unlike DataDelete_Row_Bankbook, this first confirms the mapping exists and takes the
            // key from the database.
            string sEmpCustXBankbookKey = DataExist(false, _rowIndex);
            if (sEmpCustXBankbookKey == null)
            {
                return false;
            }

            if (GVar.Db.ExecuteDeleteN("bankbook_x_employees", "nidx", sEmpCustXBankbookKey, "ecode", m_iEcode) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str10268);
                return false;
            }

            // 체크 처리하기
            dataGrid_bankbook.SetCellValue(_rowIndex, REGIST_FIELD_NAME, false);
            // Mirrors the add path: the cell and the DataRow are set to false and the change is
            // accepted.
            DataRow dataRow = GetDataRow_Bankbook(_rowIndex);
            dataRow[REGIST_FIELD_NAME] = false;
            dataRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 기업계좌 데이터테이블에서 그리드에서 선택된 로우와 연관된 데이터로우
        /// </summary>
        /// <param name="_rowIndex">그리드에서 선택된 rowIndex</param>
        /// <returns>그리드에서 선택된 로우와 연관된 데이터로우</returns>
        private DataRow GetDataRow_Bankbook(int _rowIndex)
        {
            DataRow dataRow = null;

            string sKeyValue;
            string sWhere = string.Empty;
            // Reads nidx from the grid row and finds the matching DataRow with a Select filter;
            // the result is null unless exactly one row matches.
            sKeyValue = dataGrid_bankbook.GetCellValue(_rowIndex, "nidx").ToString();
            sWhere = " nidx = " + sKeyValue;
            DataRow[] rows = m_dtTable_Bankbook.Select(sWhere);
            if (rows.Length == 1)
            {
                dataRow = rows[0];
            }

            return dataRow;
        }

        /// <summary>
        /// 그리드의 해당 RowHandle에 있는 계좌키값
        /// DataRowView 또는 DataRow 또는 CollectionView로 형변환하고
        /// 호출해야 RowHandle에서 해당 로우를 찾아 키를 리턴한다
        /// </summary>
        /// <param name="_rowHandle">그리드 속 로우핸들</param>
        /// <returns>계좌키값</returns>
        private string GetRowKeySetTable(int _rowHandle)
        {
            // A negative handle yields null, and that is then concatenated into the calling query.
            if (_rowHandle < 0)
            {
                return null;
            }

            // If the handle gives no DataRowView, the grid's first row (handle 0) is used instead.
            DataRowView dataRow = dataGrid_bankbook.GetRow(_rowHandle) as DataRowView;

            if (dataRow == null)
            {
                dataRow = dataGrid_bankbook.GetRow(0) as DataRowView;
            }

            return dataRow.Row["nidx"].ToString();
        }
        #endregion

        #region 그리드 이벤트 처리기

        /// <summary>
        /// 사원목록 그리드 포커스행 변경시
        /// </summary>
        private void dataGrid_emp_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // 창을 먼저 로드하고 그리드의 CurrentItemChanged 이벤트가 발생하는데
            // 창만 로드한 상태에서(aEventArgs.RoutedEvent가 IsReadOnlyProperty일 경우) 무조건 리턴처리
            if (e.RoutedEvent == null)
            {
                return;
            }

            // A new row with a non-empty code becomes the current employee; no row or an empty
            // code sets -1, which clears the account list.
            DataRowView dRow = e.NewItem as DataRowView;

            if (dRow != null && dRow.Row["code"].ToString() != "")
            {
                m_iEcode = int.Parse(dRow.Row["code"].ToString());
            }
            else
            {
                m_iEcode = -1;
            }

            RefreshData_Bankbook();
        }

        /// <summary>
        /// 계좌목록 셀의 데이타 변경된 후 데이타가공 시작전
        /// </summary>
        private void dataview_bankbook_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // 창을 먼저 로드하고 그리드의 CurrentItemChanged 이벤트가 발생하는데
            // 창만 로드한 상태에서(aEventArgs.RoutedEvent가 IsReadOnlyProperty일 경우) 무조건 리턴처리
            if (e.RoutedEvent == null)
            {
                // Skips cell changes raised while the window is only loading.
                return;
            }

            DataRegist(e.RowHandle);
        }

        /// <summary>
        /// 해당 행의 사원계좌맵핑을 등록/해제
        /// </summary>
        /// <param name="_rowIndex">셀 에디팅 이벤트가 발생한 rowIndex</param>
        private void DataRegist(int _rowIndex)
        {
            // The cell value read here is taken as the state before the click: true means the
            // mapping exists and is removed, false means it is added.
            if (Convert.ToBoolean(dataGrid_bankbook.GetCellValue(_rowIndex, REGIST_FIELD_NAME)) == true)
            {
                DataDelete_Bankbook(_rowIndex);
            }
            else
            {
                DataAdd_Bankbook(_rowIndex);
            }
        }

        #endregion

        #region 콤보박스 이벤트 처리기
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //selectionChanged 이벤트 발생 이후 removedItems이 0보다 클시에 item이 추가됐거나 수정됐거나 select가 변경 된 경우이다
            if (e.RemovedItems.Count <= 0) { return; }

            // The employee grid is unbound before the new office's employees are queried.
            dataGrid_emp.ItemsSource = null;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        #region 상속 이벤트 처리기
        private void btnFindSetup_Emp_Click(object sender, RoutedEventArgs e)
        {
            // Shows the employee search settings next to their button.
            m_FindSetupWindow_Emp.ShowDialog(btnFindSetup_Emp, HorizontalAlignment.Center);
        }

        private void btnFindSetup_Bankbook_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_Bankbook.ShowDialog(btnFindSetup_Bankbook, HorizontalAlignment.Center);
        }

        private void txtFind_Emp_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the employee search box reruns the employee query with the current text.
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void txtFind_Bankbook_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter here also runs the employee query; the account search text itself is read only
            // by RefreshData_Bankbook.
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }
        #endregion

        #region 사용자 정의함수
        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// <returns>성공: true, 실패: false</returns>
        private bool InitControls()
        {
            // The column names use the a, o and d aliases of the employee query, so GetSQL output
            // fits its WHERE clause; all are LIKE matches and the last saved selection is then
            // restored.
            m_FindSetupWindow_Emp.AddA("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Emp.AddA("a.name", Properties.Resources.Str00753, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Emp.AddA("o.comp_name", Properties.Resources.Str00774, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Emp.AddA("d.name", Properties.Resources.Str00773, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Emp.LoadRecentSetting();
            // The search window shares this window's owner rather than being owned by this window.
            m_FindSetupWindow_Emp.Owner = this.Owner;

            // These columns use the a and b aliases of the account query in RefreshData_Bankbook.
            m_FindSetupWindow_Bankbook.AddA("a.nidx", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Bankbook.AddA("a.name", Properties.Resources.Str02348, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Bankbook.AddA("a.acntnumber", Properties.Resources.Str01492, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Bankbook.AddA("b.name", Properties.Resources.Str01490, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Bankbook.LoadRecentSetting();
            m_FindSetupWindow_Bankbook.Owner = this.Owner;

            // No step here reports failure, so the method returns true whenever it finishes.
            return true;
        }

        #endregion
    }
}
