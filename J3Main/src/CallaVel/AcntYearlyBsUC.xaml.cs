/*
 * Shows one office's yearly account entries for a chosen year in an editable grid and totals them
 * into debit-minus-credit balances for several account-category groups. On load the year combo is
 * filled, and after the authority check in ContentRendered a simulated query click runs
 * RefreshSheet, which loads the rows joined with the accounts table into m_dtTable and appends a
 * blank entry row. Edits are written to the database as soon as a cell value changes: a new row is
 * inserted once an account is picked, and an existing row is updated field by field. Deletions go
 * through DeleteDetail one key at a time. m_year and m_ocode, set by each query, are shared by new
 * rows, deletes and the print header, and RefreshSum recomputes every total box from m_dtTable
 * after each query and accepted edit.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// AcntYearlyBsUC.xaml에 대한 상호 작용 논리(UI Logic)입니다.
    /// </summary>
    //--------------------------------------------------------------------------
    //  결산처리 - 재무상태표 
    //--------------------------------------------------------------------------
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntYearlyBsUC : MdiChildCommon
    {
        #region fields ------------------------------------
        // 폼의 스크린에 표시되는 DB 테이블명
        const string TABLE_NAME = "account_yearly_bs";

        /// <summary>
        /// Validates, inserts, updates and deletes rows of the table; deletes are keyed by year,
        /// office code and the value in its KeyField3 column.
        /// </summary>
        private J3Main.DbObject.AccountYearlyBsTable m_dbObject;
        /// <summary>
        /// Grid item source, replaced on every query; keyed on account_code and also holding the
        /// blank entry row added by AddNewRow.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;       // 폼의 폰트, 색깔 등
        private IConfigManager m_cfgGrid;       // 그리드의 컬럼 너비, 컬럼 표시/숨김, 순서
        /// <summary>
        /// Set in ContentRendered when the user lacks INPUT authority; CellValueChanged and
        /// UpdateDetail check it before writing anything.
        /// </summary>
        private bool m_isReadOnlyAuth;              // 읽기 전용 권한
        /// <summary>
        /// Year and office of the last successful RefreshSheet call; read by AddNewRow,
        /// DeleteDetail and the print header.
        /// </summary>
        private int m_year;
        private int m_ocode;
        #endregion

        #region Constructor, Destructor -------------------

        public AcntYearlyBsUC()
        {
            InitializeComponent();

            m_isReadOnlyAuth = false;

            m_dbObject = new J3Main.DbObject.AccountYearlyBsTable(GVar.Db);

            // MDI 화면 설정 config를 불러옴
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // 그리드 설정 config를 불러옴, 같은 저장소 사용
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region Form Event Handlers -----------------------

        /// <summary>
        /// If the shared load step or control setup fails, the screen closes before any query runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!this.InitControls())
            {
                this.Close();
                return;
            }

        }

        private bool InitControls()
        {
            InitSpread();

            // Ten years counting back from today: with current year Y the items are Y, Y-1, … Y-9.
            int[] listItems = new int[10];
            for (int i = 0; i < listItems.Length; i++)
            {
                listItems[i] = DateTime.Today.Year - i;
            }
            cmbYear.ItemsSource = listItems;
            // Index 1 selects the previous year; this first selection has no removed items, so
            // cmbYear_SelectionChanged does not query and the first load comes from
            // ContentRendered.
            cmbYear.SelectedIndex = 1;

            return true;
        }

        // 화면 스프래드 초기화
        private void InitSpread()
        {
            // 그리드 초기화
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Creator and updater columns display employees through combo items loaded from the
            // database.
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Both amount columns use the configured amount decimals for display and for their
            // footer sums.
            dataGrid1.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.AddTotalSummary("dr_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("cr_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use authority the screen closes; without INPUT authority it stays open
            // but grid editing and deletion are switched off.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            // 쓰기 권한을 체크한다.
            if (GVar.Auth.GetValue(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT) == false)
            {
                m_isReadOnlyAuth = true;
                tableView1.AllowEditing = false;
                btnDel.IsEnabled = false;
            }

            // Raising the click event runs btnQuery_Click exactly as a user click would, giving
            // the initial load.
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 화면 설정 저장
            this.ClosingCommon(m_cfgForm);
            // Form settings and grid column layout are saved so the next opening restores them.
            dataGrid1.MjSaveLayout();

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Unmodified function keys act as toolbar buttons: F4 delete, F5 query, F7 print, F8
            // Excel export; Escape closes.
            switch (e.Key)
            {
                case Key.F4:
                    // Any modifier held leaves the key unhandled so other handlers still see it.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    // 데이터 수정, 입력중일때는 ESC키는 종료가 아니라 수정중지시킴
                    if (dataGrid1.View.ActiveEditor != null)
                    {
                        // Returning without setting Handled lets the active cell editor receive
                        // Escape and cancel the edit instead of closing the screen.
                        return;
                    }
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion -----------------------------------------

        #region Button Events -----------------------------

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The success message appears only when at least one row was actually deleted.
            if (DeleteDetail() > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 출력 여부 체크
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent dailyPrintContent = new MjDataGridPrintContent();
            dailyPrintContent.Header.Title = Title;
            dailyPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header uses m_year, the year of the last query, inserted into a resource format
            // string.
            dailyPrintContent.Header.CenterText = string.Format(Properties.Resources.Str06898, m_year);

            dataGrid1.PrintDialog(dailyPrintContent);

        }
        
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Items are the boxed ints from InitControls, so the cast is direct.
            int year = (int)cmbYear.SelectedItem;
           
            // When loading fails, totals and focus are left as they were.
            if (!RefreshSheet(year, GVar.LoginUser.OfficeCode)) return;
            RefreshSum();
            dataGrid1.View.Focus();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion ----------------------------------------

        #region Event Handlers ----------------------------
        private void cmbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Init 시에 한번 들어옴
            if (e.RemovedItems.Count == 0) return;

            // Every later year change reloads the grid for the newly chosen year.
            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
        }
        #endregion ------------------------------------------

        #region Methods -----------------------------------

        /// <summary>
        /// 화면 Spread를 갱신한다.
        /// </summary>
        private bool RefreshSheet(int _year, int _ocode)
        {
            // Stored before loading because AddNewRow, called further down, copies them into the
            // entry row.
            m_year = _year;
            m_ocode = _ocode;

            dataGrid1.SelectedItems.Clear();

            StringBuilder sbSql = new StringBuilder();
            sbSql.Clear();
            sbSql.Append("SELECT a.*");
            sbSql.Append(", b.name AS account_name, b.balance_side, b.cate_code");
            sbSql.AppendFormat(" FROM {0} a", TABLE_NAME);
            // Inner join: only rows whose account_code exists in accounts are loaded, and name,
            // balance side and category come from there for the editors and RefreshSum.
            sbSql.Append(" INNER JOIN accounts b ON a.account_code=b.code");
            // Year and office are formatted straight into the SQL text as integers.
            sbSql.AppendFormat(" WHERE a.yyyy={0}", _year);
            sbSql.AppendFormat(" AND a.ocode={0}", _ocode);
            sbSql.Append(" ORDER BY a.account_code");

            string sqlText = sbSql.ToString();

            // The previous table is disposed before the reference is replaced.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sqlText, true);
            if (m_dtTable == null)
            {
                return false;
            }
            // The primary key on account_code is what lets Rows.Find in the account validation
            // reject an account already listed.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "account_code" });

            dataGrid1.ItemsSource = m_dtTable;

            // Appends the blank row the user fills in by choosing an account.
            AddNewRow();

            // Focus goes to the last row, the entry row, with account_name as the current column.
            tableView1.MoveLastRow();
            // 이곳에 있지 않으면 첫째 칼럼의 콤보박스에 값이 표시 안됨

            if (dataGrid1.CurrentColumn != dataGrid1.Columns["account_name"])
            {
                dataGrid1.CurrentColumn = dataGrid1.Columns["account_name"];
            }
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            return true;
        }

        // 데탈 자료를 지운다.
        private int DeleteDetail()
        {
            // 삭제 권한을 체크한다.
            if (GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.DEL) == false)
            {
                return 0;
            }

            // The table also holds the blank entry row, so a count of one or less leaves no stored
            // entry to delete.
            if (m_dtTable.Rows.Count <= 1)
            {
                return 0;
            }

            // 삭제할 행을 선택함
            bool isSelected;
            // A false result cancels the delete; isSelected is used below to clear the grid
            // selection when the user answers No.
            if (!J3Main.DbObject.TableBase.SelectRowsToDelete(this.dataGrid1, this.m_dtTable, out isSelected))
            {
                return 0;
            }

            string caption = Properties.Resources.Str00321;
            // The confirmation text includes how many grid rows are selected.
            string msgDelYN = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            if (MsgBox.ShowYesNo(msgDelYN, caption) == System.Windows.MessageBoxResult.No)
            {
                if (isSelected)
                {
                    dataGrid1.UnselectAll();
                }

                return 0;
            }

            // KeyField3를 배열에 추가 한다.
            string[] arrDelKey = new string[dataGrid1.SelectedItems.Count];
            int arrIdx = 0;
            foreach (DataRowView dtRowView in dataGrid1.SelectedItems)
            {
                arrDelKey[arrIdx++] = dtRowView[m_dbObject.KeyField3].ToString();
            }

            // progress bar 표시
            ProgressDialog prgdialog = null;
            // A progress dialog is shown only when more than one row is being deleted.
            if (arrDelKey.Length > 1)
            {
                prgdialog = new ProgressDialog();
                prgdialog.Show(Owner, Properties.Resources.Str04026, arrDelKey.Length);
            }

            int nRet = 0;

            // Each key is checked and deleted in turn; the first failure stops the loop and
            // returns the count so far, leaving earlier deletions in place. Example: five selected
            // and the third fails its check, so 2 is returned.
            for (int i = 0; i < arrDelKey.Length; i++)
            {
                // 삭제 가능한 검사를 한다.
                if (m_dbObject.IsValidDelete(m_year.ToString(), m_ocode.ToString(), arrDelKey[i]) == false)
                {
                    if (prgdialog != null) prgdialog.Close();
                    return nRet;
                }

                if (m_dbObject.DeleteRow(m_year.ToString(), m_ocode.ToString(), arrDelKey[i], true) == false)
                {
                    if (prgdialog != null) prgdialog.Close();
                    return nRet;
                }

                nRet++;

                // 해당 레코드 제거
                GVar.Db.DataRowDelete(m_dtTable, arrDelKey[i]);

                if (prgdialog != null)
                {
                    prgdialog.Increase();
                }
            }
            if (prgdialog != null)
            {
                prgdialog.Close();
            }

            return nRet;
        }

        // 화면의 새로운 자료 입력시 새로운 row를 Table 객체에 추가한다.
        private DataRow AddNewRow()
        {
            // 화면 입력줄에 꼭 입력되어야 할 값을 넣어준다.
            DataRow dtRow = m_dbObject.GetNewRow(m_dtTable);
            // Year and office come from the last RefreshSheet; creator and updater are both the
            // logged-in user. Callers ignore the returned row.
            dtRow["yyyy"] = m_year;
            dtRow["ocode"] = m_ocode;

            dtRow["data_creator"] = GVar.LoginUser.UserCode;                //입력자코드
            dtRow["data_updater"] = GVar.LoginUser.UserCode;                //갱신자코드

            return dtRow;
        }
        #endregion ----------------------------------------

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter while an editor is open in the account_name or charge_name
            // column.
            if (e.Key != System.Windows.Input.Key.Return) return;
            if (dataGrid1.View.ActiveEditor == null) return;
            if (new string[] { "account_name", "charge_name" }.Contains(dataGrid1.CurrentColumn.FieldName) == false) return;

            string currentText = string.Empty, actvieEditText = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                currentText = dataGrid1.GetFocusedValue().ToString();
            }
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
            {
                actvieEditText = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // PopupEditor 강제로 활성화 시키기
            if (currentText == string.Empty && actvieEditText == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void GridColumn_AccountName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The find window opens seeded with the typed text and limited to account kinds 1, 2
            // and 3; it returns the chosen account row or null.
            AcntFindWindow.Params param = new AcntFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.AccountKinds = new sbyte[] { 1, 2, 3 };
            DataRow dt = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.AccountsTable.DataFind(), param, Window.GetWindow(this));
            if (dt != null)
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;

                // Lookup by the account_code primary key: an account already in the list marks the
                // cell invalid and shows a message.
                if (this.m_dtTable.Rows.Find(dt["code"]) != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = Properties.Resources.Str06899;     // 이미 등록된 코드입니다.
                    MsgBox.ShowInformation(e.ErrorContent.ToString());
                    return;
                }

                // Code, balance side and category are copied from the chosen account;
                // ShowingEditor and RefreshSum depend on them, and the editor then shows the
                // account name.
                dtRow["account_code"] = dt["code"];
                dtRow["balance_side"] = dt["balance_side"];
                dtRow["cate_code"] = dt["cate_code"];

                dataGrid1.View.ActiveEditor.EditValue = dt["name"];
            }
            else
            {
                // 값 변경이 없어도 강제로 저장
                dataGrid1.View.HideEditor();
                // With no account chosen the editor closes, and when Enter was pressed the focus
                // stays in the same cell.
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        // 셀 값이 바뀌었을 때 호출됩니다.
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Central save path: every accepted cell change is written to the database
            // immediately, then totals are refreshed.
            object value = e.Value;
            DataRow dtRow = ((DataRowView)e.Row).Row;

            // 값 붙여넣기하면 null 값이 중에 값이 있을 수 있다. 이때 default 값으로 셋팅
            if (value == DBNull.Value && !new string[] { "dr_amt", "cr_amt" }.Contains(e.Column.FieldName))
            {
                // A pasted DBNull is replaced with the column type's non-null default, except in
                // the two amount columns, which keep DBNull.
                value = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = value;
            }

            // Spin 이벤트시 CellValueChanged 이벤트가 항상 발생한다. 이때 값이 변화가 없으면 무시 한다.
            if (e.OldValue == value || e.OldValue.Equals(value)) return;

            // 읽기 전용이면
            if (m_isReadOnlyAuth)
            {
                // Read-only users get a message and the row is rolled back; for an entry row this
                // also makes a new blank entry row.
                MsgBox.ShowInformation(Properties.Resources.Str04008, "");
                RowRejectChanges(dtRow, e.RowHandle);
                return;
            }

            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // Entry row: only picking the account inserts it, since ShowingEditor blocks other
            // columns until account_code is set; a successful insert gets a new blank entry row.
            if (dtRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "account_name")
                    return;

                DataRow newRow = dtRow;
                if (m_dbObject.IsValidInput(SaveMode.ADDNEW, newRow) == false)
                {
                    if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }

                    // An invalid new row is discarded and replaced by a fresh blank entry row.
                    RowRejectChanges(newRow, e.RowHandle);
                    return;
                }

                if (m_dbObject.InsertRow(newRow, true))
                {
                    this.AddNewRow();
                }
            }
            else
            {
                // An Unchanged row with a pending proposed version is ended first so the edit is
                // committed before it is saved.
                if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed)) dtRow.EndEdit();

                // On validation or database failure the row's edits are rolled back.
                if (UpdateDetail(dtRow, e.Column.FieldName, listIndex) == false)
                {
                    dtRow.RejectChanges();
                }
            }

            // Reached only after an insert attempt or an update attempt; early returns skip the
            // recount.
            RefreshSum();
        }

        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            // RejectChanges on an Added row removes it from the table, so a new entry row must be
            // created to keep one available.
            if (dtRow.RowState == DataRowState.Added)
            {
                dtRow.RejectChanges();
                AddNewRow();
                // workaround: 새줄 표시 관련 문제가 있어서 다음 행으로 이동함. DevExpress Support 답변.
                tableView1.MoveNextRow();
            }
            else
            {
                dtRow.RejectChanges();
            }
        }

        /// <summary>
        /// Returns false on read-only authority, failed validation or a failed database update; the
        /// caller then rolls the row back.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // 읽기 전용이면
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008, "");
                return false;
            }

            // 갱신자 넣어줌
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;               // 갱신자코드   

            // The validator's own message is preferred; a generic message is used when it leaves
            // none.
            if (m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            //----------------------------
            // 자료 DB 저장
            //----------------------------

            // Detail 저장
            if (m_dbObject.UpdateRow(_dtRow, true) == false)
            {
                return false;
            }



            return true;
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Keeps grid row selection in step with the current row.
            dataGrid1.RowChangedSelection(e);
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // While Enter moves the focus, a column that is not a tab stop is skipped;
            // MoveNextCell fires this handler again, so skipping continues until a tab-stop column
            // is reached.
            if (!IsLoaded) return;

            // 방향키 또는 enter키 이동시만 적용
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false) return;

            // 이동이 가능한 셀이면
            bool isTabStop = IsTabStopColumn(e.NewColumn.FieldName);
            if (isTabStop == false)
            {
                this.tableView1.MoveNextCell();
            }
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            // A column is a stop unless it is missing, not editable, or an amount column on the
            // wrong side for the row. Example: a credit-side row moving into dr_amt is skipped.
            bool isTabStop = true;

            // 칼럼이 없으면 이동 불가
            if (this.dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            // 수정불가능 셀은 이동 적용
            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                isTabStop = false;
            }
            else
            {
                // 차 변 대 변 칼럼을 구분함
                if (_fieldName == "dr_amt" || _fieldName == "cr_amt") 
                {
                    // 차 변 대 변 칼럼을 구분함
                    AccountDrCrType dataBalance = (AccountDrCrType)Convert.ToSByte(((DataRowView)this.dataGrid1.GetFocusedRow())["balance_side"]);
                    byte acceptBalance = _fieldName == "dr_amt" ? (byte)AccountDrCrType.Debit : (byte)AccountDrCrType.Credit;
                    if (acceptBalance != (byte)dataBalance)
                    {
                        isTabStop = false;
                    }
                }
            }
            return isTabStop;
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView dtRowView = (DataRowView)e.Row;
            // Until an account is chosen, only account_name can be edited on a row.
            if (dtRowView["account_code"].ToString() == string.Empty && e.Column.FieldName != "account_name")
            {
                e.Cancel = true;
                return;
            }

            // 차 변 대 변 칼럼을 구분함
            if (e.Column == col_dr_amt || e.Column == col_cr_amt)
            {
                // 차 변 대 변 칼럼을 구분함
                AccountDrCrType dataBalance = (AccountDrCrType)Convert.ToSByte(dtRowView["balance_side"]);
                byte acceptBalance = (e.Column == col_dr_amt) ? (byte)AccountDrCrType.Debit : (byte)AccountDrCrType.Credit;
                if (acceptBalance != (byte)dataBalance)
                {
                    e.Cancel = true;
                }
            }
        }

        private void RefreshSum()
        {
            // 자산
            SumBalance("11*", AccountDrCrType.Debit, txt1_0); SumBalance("111", AccountDrCrType.Debit, txt1_1); SumBalance("112", AccountDrCrType.Debit, txt1_2);
            SumBalance("12*", AccountDrCrType.Debit, txt2_0); SumBalance("121", AccountDrCrType.Debit, txt2_1); SumBalance("122", AccountDrCrType.Debit, txt2_2); SumBalance("123", AccountDrCrType.Debit, txt2_3); SumBalance("124", AccountDrCrType.Debit, txt2_4);
            double sumAsset = SumBalance("1*", AccountDrCrType.Debit, txtTot1);

            // 부채
            SumBalance("21*", AccountDrCrType.Credit, txt3_0); SumBalance("22*", AccountDrCrType.Credit, txt4_0);
            double sumLoan = SumBalance("2*", AccountDrCrType.Credit, txtTot2);

            // 자본
            SumBalance("31*", AccountDrCrType.Credit, txt5_0); SumBalance("32*", AccountDrCrType.Credit, txt6_0);
            SumBalance("34*", AccountDrCrType.Credit, txt7_0); SumBalance("35*", AccountDrCrType.Credit, txt8_0);
            SumBalance("33*", AccountDrCrType.Credit, txt9_0);
            double sumEquity = SumBalance("3*", AccountDrCrType.Credit, txtTot3);

            // 부채총계 + 자본총계
            double sumLiab = sumLoan + sumEquity;
            if (sumLiab != 0)
            {
                txtTot4.Text = sumLiab.ToString();
            }
            else
            {
                txtTot4.Text = "";
            }

            // 자산총계 - (부채총계 + 자본총계)
            txtDiff.Text = (sumAsset - sumLiab).ToString();
        }

        // SUM(dr_amt) - SUM(cr_amt)
        private double SumBalance(string acntCode, AccountDrCrType balanceSide, MjNumericBox txtBox)
        {
            // 차변 합계
            object oRet = m_dtTable.Compute("SUM(dr_amt)", string.Format("cate_code LIKE '{0}'", acntCode));
            double drAmt = oRet == DBNull.Value ? 0 : (double)oRet;

            // 대변 합계
            oRet = m_dtTable.Compute("SUM(cr_amt)", string.Format("cate_code LIKE '{0}'", acntCode));
            double crAmt = oRet == DBNull.Value ? 0 : (double)oRet;

            // 잔고
            double rtnVal;
            // Debit side gives debit minus credit, credit side the reverse. Example: pattern 12*
            // with debit 500 and credit 200 gives 300 on the debit side, -300 on the credit side.
            if (balanceSide == AccountDrCrType.Debit)
            {
                rtnVal = drAmt - crAmt;
            }
            else
            {
                rtnVal = crAmt - drAmt;
            }

            // A zero balance clears the box instead of showing 0; the value is still returned for
            // the grand totals.
            if (rtnVal != 0)
            {
                txtBox.Text = rtnVal.ToString();
            }
            else
            {
                txtBox.Text = "";
            }

            return rtnVal;
        }
    }
}
