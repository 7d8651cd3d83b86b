/*
 * Shows one office's yearly figures for a chosen year and lets the user edit them: a grid of
 * positive account codes plus a set of summary boxes filled from rows whose codes are below -500.
 * btnQuery_Click runs the chain: RefreshSheet loads the grid table, RefreshSheet2 loads the box
 * values, and RefreshSum combines both into running totals. That order matters, because RefreshSum
 * reads the boxes and m_dtTable that the first two calls have just filled. Grid edits are written
 * to the database row by row in tableView1_CellValueChanged. Box edits are written in the
 * LostFocus handlers, and both kinds of edit end by calling RefreshSum again.
 */
namespace J3Main
{
    using MjLib;
    using DevExpress.Xpf.Grid;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    
    
    /// <summary>
    /// 손익계산서 상세 UserControl
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AcntYearlyMcUC : MdiChildCommon
    {
        /// <summary>
        /// Table queried by both refresh methods; the grid and the summary boxes come from the same
        /// table, split by the sign and range of account_code.
        /// </summary>
        private const string TABLE_NAME = "account_yearly_mc";
        /// <summary>
        /// Table helper used for every insert, update, delete and validation against the table in
        /// TABLE_NAME, for both the grid rows and the box rows.
        /// </summary>
        private AccountYearlyMcTable m_dbObject;
        /// <summary>
        /// Grid rows (account_code &gt; 0), keyed on account_code by RefreshSheet so that Rows.Find
        /// and the duplicate check in GridColumn_AccountName_Validate work.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Rows with account_code below -500 that feed the summary boxes, reloaded by RefreshSheet2
        /// and extended by the LostFocus handlers.
        /// </summary>
        private DataTable m_dtTable2;
        private IConfigManager m_cfgForm; // 사용자 화면별 설정
        private IConfigManager m_cfgGrid; // 사용자 그리드 설정
        /// <summary>
        /// Set once in Window_ContentRendered when the user lacks input rights; edit handlers check
        /// it before writing anything.
        /// </summary>
        private bool m_isReadOnlyAuth;
        /// <summary>
        /// Year and office of the last query, set by the refresh methods; used for new rows,
        /// deletes, the print header and the sale-cost dialog.
        /// </summary>
        private int m_year;
        private int m_ocode;

        #region Initialization

        /// <summary>
        /// AcntYearlyMcUC의 새 인스턴스 생성자
        /// </summary>
        public AcntYearlyMcUC()
        {
            this.InitializeComponent();
            this.m_isReadOnlyAuth = false;
            this.m_dbObject = new AccountYearlyMcTable(GVar.Db);

            // The form config must be loaded first, because the grid config is looked up by the
            // form config's ID on the next line.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// UC_Loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from the common load step closes the control before any controls are
            // initialised.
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

        /// <summary>
        /// 컨트롤들 초기화
        /// </summary>
        private bool InitControls()
        {
            this.InitSpread();

            // 연도
            int[] years = new int[10];
            for (int i = 0; i < years.Length; i++)
            {
                years[i] = DateTime.Today.Year - i;
            }
            this.cmbYear.ItemsSource = years;
            // This first selection has no removed item, so cmbYear_SelectionChanged returns
            // without querying; the first load comes later from Window_ContentRendered, after the
            // authority check.
            this.cmbYear.SelectedIndex = 1;

            return true;
        }

        /// <summary>
        /// Init spread style
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(
                this.m_cfgGrid, this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // The creator and updater columns each get their own list from the same call, so the
            // two combo columns map employee codes to display items.
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Formats the amt column as a number, using the decimal count taken from the database
            // configuration.
            this.dataGrid1.SetColumnTypeNumber("amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        /// <summary>
        /// Form Loaded
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // Without view rights the control closes before any data is queried.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            // Without input rights the grid goes read-only and delete is disabled. The flag is
            // still checked in the edit handlers, because boxes and dialogs can change values
            // outside grid editing.
            if (!GVar.Auth.GetValue(this.GetType().Name, AuthorityType.INPUT))
            {
                this.m_isReadOnlyAuth = true;
                this.tableView1.AllowEditing = false;
                this.btnDel.IsEnabled = false;
            }

            // 초기 데이터 로딩
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Window_Closing
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            this.ClosingCommon(this.m_cfgForm);

            // Saves the grid layout after the common closing step, so column changes persist for
            // the next open.
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// PreviewKeyDown event handler
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act only with no modifier keys, so combinations such as Shift+F5 go on
            // to other handlers.
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnDel);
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
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    // While a grid editor is active, Escape is left unhandled so it reaches the
                    // grid editor rather than closing the control.
                    if (this.dataGrid1.View.ActiveEditor != null)
                    {
                        break;
                    }

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 데이터 삭제 버튼 이벤트(전체 삭제는 없음: Table Constraint)
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // A success message appears only when at least one row was actually deleted; a cancel,
            // a refused delete or a failed delete shows nothing here.
            if (this.DeleteDetail() > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
        }

        /// <summary>
        /// btnPrint_Click
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs a separate global print permission, checked apart from this control's
            // own authority.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent cPrContent = new MjDataGridPrintContent();
            cPrContent.Header.Title = this.Title;
            cPrContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header year is m_year, the year of the last query, which may differ from the
            // combo box if the query never ran.
            cPrContent.Header.CenterText = string.Format(Properties.Resources.Str06898, this.m_year);

            this.dataGrid1.PrintDialog(cPrContent, false);
        }

        /// <summary>
        /// btnExcel_Click
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }

        /// <summary>
        /// btnQuery_Click
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {            
            // The combo box holds boxed ints from InitControls, so the cast unboxes the selected
            // year directly.
            int selYear = (int)this.cmbYear.SelectedItem;

            // 상세내역 갱신
            this.RefreshSheet(selYear, GVar.LoginUser.OfficeCode);
            // RefreshSheet2 must finish before RefreshSum, because RefreshSum parses the box
            // contents that RefreshSheet2 writes.
            this.RefreshSheet2(selYear, GVar.LoginUser.OfficeCode);
            this.RefreshSum();

            // 데이터를 리로드한 후에는 포커스를 무조건 데이터시트로 이동. 이후의 Key navigation이 끊기지 않게 처리
            this.dataGrid1.View.Focus();
        }

        /// <summary>
        /// btnClose_Click
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// cmbYear_SelectionChanged
        /// </summary>
        private void cmbYear_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed item means this is the first selection set during initialisation, which
            // must not trigger a query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion Initialization

        #region Grid Process

        /// <summary>
        /// 연도, 국사코드로 상세내역 갱신
        /// </summary>
        /// <param name="_year">연도(회계연도가 아님)</param>
        /// <param name="_ocode">국사코드</param>
        private bool RefreshSheet(int _year, int _ocode)
        {
            // Both refresh methods store the year and office so that later row creation and
            // deletes use the queried values.
            this.m_year = _year;
            this.m_ocode = _ocode;

            // 선택 상태 해제
            this.dataGrid1.SelectedItems.Clear();

            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("SELECT a.*");
            sb.Append(", b.name AS account_name, b.cate_code, b.balance_side");
            sb.AppendFormat(" FROM {0} a", TABLE_NAME);
            sb.Append(" INNER JOIN accounts b ON a.account_code=b.code");
            sb.AppendFormat(" WHERE a.yyyy={0}", _year);
            sb.AppendFormat(" AND a.ocode={0}", _ocode);
            // Only positive account codes belong to the grid; the rows below -500 are loaded
            // separately by RefreshSheet2.
            sb.AppendFormat(" AND a.account_code > 0");
            sb.Append(" ORDER BY a.account_code");
            string sql = sb.ToString();
            
            // The previous table is disposed before it is replaced on each query.
            if (this.m_dtTable != null)
            {
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = GVar.Db.GetDataTable(sql, true);
            if (this.m_dtTable == null)
            {
                return false;
            }
            // The primary key on account_code enables Rows.Find in the validation handler, so each
            // account can appear in the grid only once.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, "account_code");

            this.dataGrid1.ItemsSource = this.m_dtTable;

            // A blank row is prepared for entering a new account, and the cursor moves to the last
            // row so typing can start there.
            this.AddNewRow();
            this.tableView1.MoveLastRow();

            // 셀 포커스 확인. 덜컥거림 방지위해 FieldName을 검사
            if (this.dataGrid1.CurrentColumn != this.dataGrid1.Columns["account_name"])
            {
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["account_name"];
            }
            // Selects the focused row so the row selection matches the cursor after a reload.
            this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);

            return true;
        }
        /// <summary>
        /// 연도, 국사코드로 상세내역 갱신
        /// </summary>
        /// <param name="_year">연도(회계연도가 아님)</param>
        /// <param name="_ocode">국사코드</param>
        private bool RefreshSheet2(int _year, int _ocode)
        {
            this.m_year = _year;
            this.m_ocode = _ocode;

            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("SELECT a.*");
            sb.AppendFormat(" FROM {0} a", TABLE_NAME);
            sb.AppendFormat(" WHERE a.yyyy={0}", _year);
            sb.AppendFormat(" AND a.ocode={0}", _ocode);
            // Only rows with codes below -500 are loaded here; their values fill the summary boxes
            // rather than the grid.
            sb.AppendFormat(" AND a.account_code < -500");
            string sql = sb.ToString();

            if (this.m_dtTable2 != null)
            {
                this.m_dtTable2.Dispose();
            }
            this.m_dtTable2 = GVar.Db.GetDataTable(sql, true);
            if (this.m_dtTable2 == null)
            {
                return false;
            }

            DataRow[] _rows;
            double result = 0;

            _rows = this.m_dtTable2.Select("account_code = '-501'");
            if (_rows.Length > 0)
            {
                // The cast requires amt to come back as a double; a code with no row simply adds
                // nothing to the sum.
                result = result + (double)_rows[0]["amt"];
            }
            _rows = this.m_dtTable2.Select("account_code = '-502'");
            if (_rows.Length > 0)
            {
                result = result + (double)_rows[0]["amt"];
            }
            _rows = this.m_dtTable2.Select("account_code = '-503'");
            if (_rows.Length > 0)
            {
                result = result + (double)_rows[0]["amt"];
            }
            // txt1 shows the total of codes -501, -502 and -503 with group separators and no
            // decimals; for example, 1000 + 2500 + 0 displays as 2,500 plus 1,000, i.e. "3,500".
            txt1.Content = result.ToString("N0");

            // The running total is reset so txt2 gets its own sum of codes -504, -505 and -506.
            result = 0;
            _rows = this.m_dtTable2.Select("account_code = '-504'");
            if (_rows.Length > 0)
            {
                result = result + (double)_rows[0]["amt"];
            }
            _rows = this.m_dtTable2.Select("account_code = '-505'");
            if (_rows.Length > 0)
            {
                result = result + (double)_rows[0]["amt"];
            }
            _rows = this.m_dtTable2.Select("account_code = '-506'");
            if (_rows.Length > 0)
            {
                result = result + (double)_rows[0]["amt"];
            }
            txt2.Content = result.ToString("N0");

            // When a code has no row, its box is reset to 0 so no amount from the previous year's
            // query is left in it.
            txt6.Text = "0";
            _rows = this.m_dtTable2.Select("account_code = '-507'");
            if (_rows.Length > 0)
            {
                txt6.Text = _rows[0]["amt"].ToString();
            }
            txt7.Text = "0";
            _rows = this.m_dtTable2.Select("account_code = '-508'");
            if (_rows.Length > 0)
            {
                txt7.Text = _rows[0]["amt"].ToString();
            }
            txt9.Text = "0";
            _rows = this.m_dtTable2.Select("account_code = '-509'");
            if (_rows.Length > 0)
            {
                txt9.Text = _rows[0]["amt"].ToString();
            }
            txt10.Text = "0";
            _rows = this.m_dtTable2.Select("account_code = '-510'");
            if (_rows.Length > 0)
            {
                txt10.Text = _rows[0]["amt"].ToString();
            }

            return true; 
        }
        #endregion Grid Process

        #region Data and Grid Handling

        /// <summary>
        /// DB 테이블 상세 내역 선택 삭제
        /// </summary>
        private int DeleteDetail()
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return 0;
            }

            // A table holding one row or fewer is treated as having nothing to delete.
            if (this.m_dtTable.Rows.Count <= 1)
            {
                return 0;
            }

            bool isSelectByUser;
            // When the user has selected nothing, SelectRowsToDelete reports through
            // isSelectByUser whether it chose the rows itself; that flag decides below whether a
            // cancel should clear the selection.
            if (TableBase.SelectRowsToDelete(this.dataGrid1, this.m_dtTable, out isSelectByUser) == false)
            {
                return 0;
            }

            // "삭제하시겠습니까? 총 {0}건"
            if (MsgBox.ShowYesNo(
                string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, this.dataGrid1.SelectedItems.Count),
                Properties.Resources.Str00321) == MessageBoxResult.No)
            {
                // Only a selection made by the user is cleared on No.
                if (isSelectByUser)
                {
                    this.dataGrid1.UnselectAll();
                }

                return 0;
            }

            // 키를 임시 저장
            string[] entryNos = new String[this.dataGrid1.SelectedItems.Count];
            int t1 = 0;
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                entryNos[t1++] = drv[this.m_dbObject.KeyField3].ToString();
            }

            ProgressDialog progressDlg = null;
            // A progress dialog is shown only when more than one row is being deleted.
            if (entryNos.Length > 1)
            {
                progressDlg = new ProgressDialog();
                progressDlg.Show(this.Owner, Properties.Resources.Str04026, entryNos.Length);
            }

            int delCnt = 0;
            for (int i = 0; i < entryNos.Length; i++)
            {                
                // Each row is validated against year, office and key. The first refused row stops
                // the loop, and the count deleted so far is returned, so earlier deletes stay
                // done.
                if (!this.m_dbObject.IsValidDelete(this.m_year.ToString(), this.m_ocode.ToString(), entryNos[i]))
                {
                    if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return delCnt;
                }

                if (!this.m_dbObject.DeleteRow(this.m_year.ToString(), this.m_ocode.ToString(), entryNos[i], true))
                {
                    return delCnt;
                }
                delCnt++;

                // The local row is removed only after the database delete succeeded, so the grid
                // and the database stay in step row by row.
                GVar.Db.DataRowDelete(this.m_dtTable, entryNos[i]);
                if (progressDlg != null)
                {
                    progressDlg.Increase();
                }
            }
            if (progressDlg != null)
            {
                progressDlg.Close();
            }
            
            return delCnt;
        }

        /// <summary>
        /// 새 Row Add
        /// </summary>
        private DataRow AddNewRow()
        {
            // The new row is stamped with the queried year and office and with the current user as
            // both creator and updater.
            DataRow dr = this.m_dbObject.GetNewRow(this.m_dtTable);
            dr["yyyy"] = this.m_year;
            dr["ocode"] = this.m_ocode;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            return dr;
        }

        /// <summary>
        /// Usually if drop-down editor is active this event cancel and move to next cell
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter while an editor is open in account_name or charge_name is handled; all
            // other keys pass through untouched.
            if (e.Key != System.Windows.Input.Key.Return)
            {
                return;
            }

            if (this.dataGrid1.View.ActiveEditor == null)
            {
                return;
            }

            // for combo or look up editor                
            if (!new string[] { "account_name", "charge_name"}.Contains(this.dataGrid1.CurrentColumn.FieldName))
            {
                return;
            }

            string oldV = string.Empty, newV = string.Empty;
            if (this.dataGrid1.GetFocusedValue() != null)
            {
                oldV = this.dataGrid1.GetFocusedValue().ToString();
            }
            if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
            {
                newV = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // when lostfocus: revert to previous content
            if (oldV == string.Empty && newV == string.Empty)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = 1;
                this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Account_name ComboBox Validate(Real&Nominal)
        /// </summary>
        private void GridColumn_AccountName_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // The typed text becomes the search term in the account find window, limited to
            // account kind 5.
            AcntFindWindow.Params param = new AcntFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.AccountKinds = new sbyte[] { 5 };  // Real & Nominal

            DataRow dr = TableBase.ShowFindWindow(new AccountsTable.DataFind(), param, System.Windows.Window.GetWindow(this));
            if (dr != null)
            {
                DataRow curDataRow = ((DataRowView)e.Row).Row; // 현재 표시되는 Data Row

                // 선택된 계정과목에 대해 이미 입력된 자료가 있는지 확인
                if (m_dtTable.Rows.Find(dr["code"]) != null)
                {
                    e.IsValid = false;
                    e.ErrorContent = Properties.Resources.Str06899;

                    MsgBox.ShowInformation(e.ErrorContent.ToString());
                    return;
                }

                // The code goes into the data row and the name into the editor, so the grid shows
                // the name while account_code keys the row.
                curDataRow["account_code"] = dr["code"];
                this.dataGrid1.View.ActiveEditor.EditValue = dr["name"];
            }
            else
            {
                // With no account chosen the editor is closed. If Enter triggered validation, the
                // cursor stays on the current cell instead of advancing.
                this.dataGrid1.View.HideEditor();
                if (this.dataGrid1.IsEnterKeyPressed) // 엔터키로 호출된 경우
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// CellValueChanged
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newV = e.Value; // 변경 후 값
            DataRow dtRow = ((DataRowView)e.Row).Row;

            // Convert DBNull 값을 column.DataType에 유효한 값으로 변환
            if (newV == System.DBNull.Value)
            {
                // A cleared cell is replaced with the non-null default value for the column's data
                // type, so the DataRow never holds DBNull for that field.
                newV = GVar.Db.GetDbNotNullValue(this.m_dtTable.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = newV;
            }

            // The reference check and then the Equals check let boxed values of equal content
            // count as unchanged, so no save runs for them.
            if (e.OldValue != newV && !e.OldValue.Equals(newV))
            {
                if (this.m_isReadOnlyAuth)
                {
                    // "입력 권한이 없습니다."
                    MsgBox.ShowInformation(Properties.Resources.Str04008);
                    // Without input rights the edit is undone with RowRejectChanges, which also
                    // prepares a fresh blank row when the edited row was new.
                    this.RowRejectChanges(dtRow, e.RowHandle);
                    return;
                }

                int listIndex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);

                // Row의 상태에 따른 처리
                if (dtRow.RowState == DataRowState.Added)
                {
                    // On a new row only choosing an account triggers the insert; edits to other
                    // columns of the blank row are ignored here.
                    if (e.Column.FieldName != "account_name")
                    {
                        return;
                    }

                    DataRow _dr = dtRow;
                    if (this.m_dbObject.IsValidInput(SaveMode.ADDNEW, _dr) == false)
                    {
                        if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        // A failed validation puts the old value back into the new row; the row
                        // itself stays in the table unsaved.
                        _dr[e.Column.FieldName] = e.OldValue;
                        return;
                    }

                    if (this.m_dbObject.InsertRow(_dr, true))
                    {
                        // After a successful insert a fresh blank row is prepared, so there is
                        // always a row for entering the next account.
                        this.AddNewRow();
                    }
                }
                else // DataRowState.Unchanged
                {
                    // EndEdit가 되지 않은 상태에서의 편집 종료 처리
                    if (dtRow.RowState == DataRowState.Unchanged
                        && dtRow.HasVersion(DataRowVersion.Proposed))
                    {
                        dtRow.EndEdit();
                    }

                    if (this.UpdateDetail(dtRow, e.Column.FieldName, listIndex) == false)
                    {
                        // A failed update rolls the local row back to its last accepted values, so
                        // the grid does not show data that was not saved.
                        dtRow.RejectChanges();
                    }
                }

                // The totals are recomputed after every real change so the category sums include
                // the edited amount.
                this.RefreshSum();
            }
        }

        /// <summary>
        /// (의미 없음)
        /// </summary>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            // Rejecting an Added row removes it from the table, so a new blank row is prepared and
            // the cursor moves on.
            if (dtRow.RowState == DataRowState.Added)
            {
                dtRow.RejectChanges();

                this.AddNewRow();
                this.tableView1.MoveNextRow();
            }
            else
            {
                dtRow.RejectChanges();
            }
        }

        /// <summary>
        /// DB 테이블 상세내역 갱신
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            if (this.m_isReadOnlyAuth)
            {
                // "입력 권한이 없습니다."
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            // The updater is stamped before validation, so both the validation and the update see
            // the current user.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (this.m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            if (this.m_dbObject.UpdateRow(_dtRow, true) == false)
            {
                return false;
            }

            return true;
        }

        #region DataGrid Navigation

        /// <summary>
        /// CurrentColumnChanged
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes that fire before the control is loaded are ignored.
            if (!this.IsLoaded)
            {
                return;
            }

            // 엔터 키에 의해 컬럼이 변경되지 않았다면 진행할 필요 없음.
            if (Keyboard.IsKeyDown(System.Windows.Input.Key.Return) == false
                && this.dataGrid1.IsEnterKeyPressed == false)
            {
            }
            else
            {
                // Enter skips past columns whose editing is switched off. Each skip raises this
                // event again, so several such columns in a row are passed over in turn.
                if (!this.IsTabStopColumn(e.NewColumn.FieldName))
                {
                    this.tableView1.MoveNextCell();
                }
            }
        }

        /// <summary>
        /// 선택 items 표시
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            this.dataGrid1.RowChangedSelection(e);
        }

        /// <summary>
        /// Tab Stop 체크
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool result = true;
            // A field name with no matching column is never a tab stop.
            if (this.dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            // Only an explicit False counts as not editable; Default and True both leave the
            // column as a tab stop.
            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty)
                == DevExpress.Utils.DefaultBoolean.False)
            {
                result = false;
            }

            return result;
        }
        #endregion DataGrid Navigation
        #endregion Data and Grid Handling

        /// <summary>
        /// Controls which cells may open an editor. A row without an account code (the blank entry
        /// row) allows only account_name, so an account must be chosen before any other value is
        /// entered.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            string _acntCode;
            _acntCode = ((DataRowView)e.Row)["account_code"].ToString();

            if (_acntCode == string.Empty && e.Column.FieldName != "account_name")
            {
                e.Cancel = true;
                return;
            }

            // For sale-cost accounts the amount is never typed inline; a dialog for the queried
            // year, office and account supplies it instead.
            if (e.Column == this.col_amt && AccountsTable.IsSaleCostAccount(_acntCode))
            {
                e.Cancel = true;

                if (this.m_isReadOnlyAuth)
                {
                    // "입력 권한이 없습니다."
                    MsgBox.ShowInformation(Properties.Resources.Str04008);
                }
                else
                {
                    AcntYearlySaleCostWindow window = new AcntYearlySaleCostWindow(this.m_year, this.m_ocode, _acntCode);
                    window.Owner = this.Owner;
                    if (window.ShowDialog() == true)
                    {
                        // Only a dialog closed with true writes the returned sale cost back to the
                        // amount cell.
                        this.dataGrid1.SetCellValue(e.RowHandle, e.Column, window.SaleCost);
                    }
                }
                // The cursor moves on whether or not the dialog ran, so focus does not stay on the
                // cancelled amount cell.
                this.tableView1.MoveNextCell();
                return;
            }

        }

        /// <summary>
        /// Builds three running totals: txt5 = txt1 + txt2 + category 520 + category 530; txt8 =
        /// txt5 + txt6 + txt7; txt11 = txt8 - txt9 - txt10. Example: 1,000 + 500 + 300 + 200 gives
        /// 2000; adding 100 and 50 gives 2150; subtracting 30 and 20 gives 2100.
        /// </summary>
        private void RefreshSum()
        {
            double _sum = 0.0;
            // double.Parse accepts group separators by default, so the "N0" text written into txt1
            // and txt2 parses back; an empty box would make the parse throw.
            _sum = double.Parse(txt1.Content.ToString());
            _sum = _sum + double.Parse(txt2.Content.ToString());
            // Both categories are computed on the debit side, so each adds debit-balance sums
            // minus credit-balance sums.
            _sum = _sum + this.SumCategory("520", txt3, AccountDrCrType.Debit);
            _sum = _sum + this.SumCategory("530", txt4, AccountDrCrType.Debit);
            txt5.Text = _sum.ToString();
            _sum = _sum + double.Parse(txt6.Text);
            _sum = _sum + double.Parse(txt7.Text);
            txt8.Text = _sum.ToString();
            _sum = _sum - double.Parse(txt9.Text);
            _sum = _sum - double.Parse(txt10.Text);
            txt11.Text = _sum.ToString();
        }

        /// <summary>
        /// Sums amt in m_dtTable for one category, once for each balance side, and returns the net
        /// for the side requested. Example: debit rows 1000 and credit rows 200 give 800 for Debit
        /// and -800 for Credit.
        /// </summary>
        private double SumCategory(string _categoryCode, MjNumericBox _txtBox, AccountDrCrType _drcr)
        {
            double dr = 0, cr = 0, lastAmt = 0;
            object obj;

            //차변
            obj = m_dtTable.Compute("SUM(amt)",
                string.Format("cate_code = '{0}' AND balance_side = {1}",
                _categoryCode, (sbyte)AccountDrCrType.Debit));
            // SUM over no matching rows gives DBNull, which leaves that side at 0.
            if (obj != System.DBNull.Value)
            {
                dr = (double)obj;
            }

            //대변
            obj = m_dtTable.Compute("SUM(amt)",
                string.Format("cate_code = '{0}' AND balance_side = {1}",
                _categoryCode, (sbyte)AccountDrCrType.Credit));
            if (obj != System.DBNull.Value)
            {
                cr = (double)obj;
            }

            if (_drcr == AccountDrCrType.Debit)
                lastAmt = dr - cr;
            else
                lastAmt = cr - dr;

            // A zero net clears the box instead of showing 0, but zero is still returned and added
            // to the totals.
            if (lastAmt != 0)
                _txtBox.Text = lastAmt.ToString();
            else
                _txtBox.Text = string.Empty;

            return lastAmt;
        }

        private void txt1_Click(object sender, RoutedEventArgs e)
        {
            // The flag true opens the dialog in the mode whose result is read from m_resultM.
            AcntYearlyMcMaterials window = new AcntYearlyMcMaterials(this.m_cfgForm, true, (int)this.cmbYear.SelectedItem);
            window.Owner = System.Windows.Window.GetWindow(this);
            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            {
                // The dialog result replaces txt1 only on screen; no row of m_dtTable2 is written
                // here.
                txt1.Content = window.m_resultM.ToString("N0");
                this.RefreshSum();
            }
        }

        private void txt2_Click(object sender, RoutedEventArgs e)
        {
            // The flag false opens the same dialog in the mode whose result is read from
            // m_resultD.
            AcntYearlyMcMaterials window = new AcntYearlyMcMaterials(this.m_cfgForm, false, (int)this.cmbYear.SelectedItem);
            window.Owner = System.Windows.Window.GetWindow(this);
            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            {
                txt2.Content = window.m_resultD.ToString("N0");
                this.RefreshSum();
            }
        }

        /// <summary>
        /// Saves txt10 as the amount of code -510: an existing row is updated, otherwise a new row
        /// is inserted for the selected year and the login office.
        /// </summary>
        private void txt10_LostFocus(object sender, RoutedEventArgs e)
        {
            DataRow[] _rows;
            DataRow _dr = m_dtTable2.NewRow();
            _rows = m_dtTable2.Select("account_code = '-510'");
            if (_rows.Length > 0)
            {
                _rows[0]["amt"] = txt10.Text;
                this.m_dbObject.UpdateRow(_rows[0], false);
            }
            else
            {
                _dr["yyyy"] = this.cmbYear.SelectedItem;
                _dr["ocode"] = GVar.LoginUser.OfficeCode;
                _dr["account_code"] = -510;
                _dr["amt"] = txt10.Text;
                _dr["data_creator"] = GVar.LoginUser.UserCode;
                _dr["data_updater"] = GVar.LoginUser.UserCode;
                this.m_dbObject.InsertRow(_dr, false);
                // The inserted row is also added to m_dtTable2, so the next LostFocus finds it and
                // updates it instead of inserting again.
                m_dtTable2.Rows.Add(_dr);
            }            
            // Totals are recomputed so txt11 reflects the new deduction.
            this.RefreshSum();
        }

        /// <summary>
        /// Saves txt9 as code -509 in the same update-or-insert way as txt10_LostFocus.
        /// </summary>
        private void txt9_LostFocus(object sender, RoutedEventArgs e)
        {
            DataRow[] _rows;
            DataRow _dr = m_dtTable2.NewRow();
            _rows = m_dtTable2.Select("account_code = '-509'");
            if (_rows.Length > 0)
            {
                _rows[0]["amt"] = txt9.Text;
                this.m_dbObject.UpdateRow(_rows[0], false);
            }
            else
            {
                _dr["yyyy"] = this.cmbYear.SelectedItem;
                _dr["ocode"] = GVar.LoginUser.OfficeCode;
                _dr["account_code"] = -509;
                _dr["amt"] = txt9.Text;
                _dr["data_creator"] = GVar.LoginUser.UserCode;
                _dr["data_updater"] = GVar.LoginUser.UserCode;
                this.m_dbObject.InsertRow(_dr, false);
                m_dtTable2.Rows.Add(_dr);
            }
            this.RefreshSum();
        }

        /// <summary>
        /// Saves txt7 as code -508 in the same update-or-insert way; its value feeds txt8 in
        /// RefreshSum.
        /// </summary>
        private void txt7_LostFocus(object sender, RoutedEventArgs e)
        {
            DataRow[] _rows;
            DataRow _dr = m_dtTable2.NewRow();
            _rows = m_dtTable2.Select("account_code = '-508'");
            if (_rows.Length > 0)
            {
                _rows[0]["amt"] = txt7.Text;
                this.m_dbObject.UpdateRow(_rows[0], false);
            }
            else
            {
                _dr["yyyy"] = this.cmbYear.SelectedItem;
                _dr["ocode"] = GVar.LoginUser.OfficeCode;
                _dr["account_code"] = -508;
                _dr["amt"] = txt7.Text;
                _dr["data_creator"] = GVar.LoginUser.UserCode;
                _dr["data_updater"] = GVar.LoginUser.UserCode;
                this.m_dbObject.InsertRow(_dr, false);
                m_dtTable2.Rows.Add(_dr);
            }
            this.RefreshSum();
        }

        /// <summary>
        /// Saves txt6 as code -507 in the same update-or-insert way; its value feeds txt8 in
        /// RefreshSum.
        /// </summary>
        private void txt6_LostFocus(object sender, RoutedEventArgs e)
        {
            DataRow[] _rows;
            DataRow _dr = m_dtTable2.NewRow();
            _rows = m_dtTable2.Select("account_code = '-507'");
            if (_rows.Length > 0)
            {
                _rows[0]["amt"] = txt6.Text;
                this.m_dbObject.UpdateRow(_rows[0], false);
            }
            else
            {
                _dr["yyyy"] = this.cmbYear.SelectedItem;
                _dr["ocode"] = GVar.LoginUser.OfficeCode;
                _dr["account_code"] = -507;
                _dr["amt"] = txt6.Text;
                _dr["data_creator"] = GVar.LoginUser.UserCode;
                _dr["data_updater"] = GVar.LoginUser.UserCode;
                this.m_dbObject.InsertRow(_dr, false);
                m_dtTable2.Rows.Add(_dr);
            }
            this.RefreshSum();
        }
    }
}
