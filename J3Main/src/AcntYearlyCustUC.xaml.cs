/*
 * Provides a yearly screen for entering amounts per customer under each account, for the selected
 * year and the login user's office. The left grid lists the accounts in account_yearly_bs with
 * their balance amount, the summed customer amounts from account_yearly_cust and a computed
 * difference. Moving to a left row loads that account's customer rows into the right grid, which
 * is followed by a blank entry row. Cell edits in the right grid go straight to the database
 * through m_dbObject, and amount changes and deletes write a new total back into the left row.
 * RefreshSheetRight stores the year, office and account that inserts, deletes, printing and total
 * refreshes later read, so it has to run before any of them. When the weblink add-on is on, an
 * import panel can be toggled beside the grids, and a later re-query can reselect a chosen
 * account.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 고객별 년도별 계정과목 등록 화면입니다.
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AcntYearlyCustUC : MdiChildCommon
    {
        private const string TABLE_NAME = "account_yearly_cust";

        /// <summary>
        /// Data-access object for account_yearly_cust. It supplies blank rows, input and delete
        /// validation with their error text, inserts, updates and deletes, and the key field used
        /// when deleting.
        /// </summary>
        private AccountYearlyCustTable m_dbObject;

        // 오른쪽 Detail
        private DataTable m_dtTableR;

        // Master
        private DataTable m_dtTableL;

        /// <summary>
        /// Per-user settings for this form. The grid settings on the next line are looked up by
        /// this form config's ID.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Set in Window_ContentRendered when the user lacks INPUT authority. CellValueChanged and
        /// UpdateDetail then refuse every change.
        /// </summary>
        private bool m_isReadOnlyAuth;

        // 현재 조회조건(년도, 과목)
        private int m_year;
        /// <summary>
        /// Set together with m_year only in RefreshSheetRight. They describe the account shown in
        /// the right grid, which can differ from the year combo once the combo has changed and no
        /// reload has happened yet.
        /// </summary>
        private int m_ocode;
        private string m_acntCode;

        /// <summary>
        /// Width that colDef1 gets back when the import panel is shown again. Hiding the panel
        /// saves the current width here before setting the column to zero, so a width the user
        /// dragged is kept.
        /// </summary>
        private GridLength m_oldGridLen = new GridLength(595, GridUnitType.Pixel);

        /// <summary>
        /// Created on the first show in ShowDetailPanel and reused after that.
        /// </summary>
        private AcntYearlyCustImportPanel ucAcntYearlyCustImportPanel = null;
        /// <summary>
        /// Assigned only when the weblink add-on is on, so it points at the most recently
        /// constructed screen.
        /// </summary>
        public static AcntYearlyCustUC acntYearlyCustUC = null;
        /// <summary>
        /// While true, RefreshSheetLeft tries to reselect an account row after loading.
        /// </summary>
        public bool m_isExcelImport = false;               // 임포트작업한거 재조회용

        /// <summary>
        /// Account code that RefreshSheetLeft selects when m_isExcelImport is set; if it is empty,
        /// the first row is selected instead.
        /// </summary>
        public string s_returnAcntCode = string.Empty;            // 임포트작업할떄 포커스 준 과목

        /// <summary>
        /// Loads configuration and the data-access object before any window event fires, because
        /// InitControls needs m_cfgForm and m_cfgGrid.
        /// </summary>
        public AcntYearlyCustUC()
        {
            InitializeComponent();

            m_isReadOnlyAuth = false;
            m_dbObject = new AccountYearlyCustTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The import button stays in its default state unless the add-on is on, and the static
            // reference is set only in that case.
            if (GVar.ConfigDB.AddonWeblink)
            {
                acntYearlyCustUC = this;
                btnExcelImport.Visibility = Visibility.Visible;
            }
        }

        #region Window Events

        /// <summary>
        /// Closes the screen at once if the shared load step or control setup fails.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Sets up both grids and fills the year combo. It returns false only when LoadedCommon
        /// rejects the form.
        /// </summary>
        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm)) return false;

            this.InitSpreadLeft();
            this.InitSpreadRight();

            // Init 'Year' combo box
            int curYear = DateTime.Today.Year;
            // Ten years, newest first. If the current year is Y, the items are Y, Y-1, …, Y-9.
            int[] years = new int[10];
            for (int i = 0; i < years.Length; i++)
            {
                years[i] = curYear - i;
            }
            cmbYear.ItemsSource = years;
            // Index 1 selects Y-1. This first selection has no removed item, so
            // cmbYear_SelectionChanged ignores it and no query runs until Window_ContentRendered.
            cmbYear.SelectedIndex = 1;

            return true;
        }

        /// <summary>
        /// Checks view authority once the screen is drawn and closes if it is missing. Without
        /// INPUT authority the screen becomes read-only; then the first query runs.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            if (!GVar.Auth.GetValue(this.GetType().Name, DbObject.AuthorityType.INPUT, _defaultValue: true))
            {
                m_isReadOnlyAuth = true;
                tableView1.AllowEditing = false;
                btnDel.IsEnabled = false;
            }
            // Retreive first control data
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the form settings and both grid layouts so the next open restores them.
        /// </summary>
        void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGridLeft1.MjSaveLayout();
        }

        /// <summary>
        /// Shortcut keys work only with no modifier held. F5 re-queries and, while the import panel
        /// is shown, also refreshes it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    // 엑셀 재조회
                    if (GVar.ConfigDB.AddonWeblink && btnExcelImport.IsChecked == true && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // When btnExcelImport is checked, ShowDetailPanel has already created the
                        // panel.
                        ControlsUtil.PerformClick(ucAcntYearlyCustImportPanel.btnRefresh);
                        e.Handled = true;
                    }
                    break;

                case Key.F2:
                    if (GVar.ConfigDB.AddonWeblink && btnExcelImport.IsChecked == true && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(ucAcntYearlyCustImportPanel.btnOpen);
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

                case Key.Escape:
                    // 활성화된 편집기가 있을 때는 화면이 닫히지 않도록
                    if (dataGrid1.View.ActiveEditor != null) break;

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion


        #region Ribbon Buttons

        /// <summary>
        /// DeleteDetail returns how many rows it removed. The success message and the left-grid
        /// total update happen only when at least one row was removed.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // dtRow, rowHandle 이 돌아감. 선택되기 전에 데이터 처리 조심할것.
            if (DeleteDetail() > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                RefreshCustSum(); 
            }
        }

        /// <summary>
        /// Printing needs the general print authority. The header uses m_year, the year of the
        /// right grid's last load.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);          // 권한없음.
                return;
            }

            MjWpfControls.MjDataGridPrintContent dataPrt = new MjWpfControls.MjDataGridPrintContent();
            dataPrt.Header.Title = this.Title;
            dataPrt.Header.LeftText = GVar.LoginUser.OfficeName;
            dataPrt.Header.CenterText = string.Format(Properties.Resources.Str06900, m_year);
            dataGrid1.PrintDialog(dataPrt);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        #endregion

        #region Query

        /// <summary>
        /// Reloads the left grid for the selected year and the login user's office.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            int curYear = (int)cmbYear.SelectedItem;
            RefreshSheetLeft(curYear, GVar.LoginUser.OfficeCode);
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cmbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection made during InitControls. After that, each year change
            // re-runs the query.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        #region LEFT GRID
        /// <summary>
        /// Loads the customer rows of the new left row into the right grid, using the combo's
        /// current year. With no current row, the right table is emptied instead.
        /// </summary>
        private void dataGridLeft_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            System.Data.DataRowView drv = e.NewItem as System.Data.DataRowView;
            if (drv == null)
            {
                if (m_dtTableR != null) m_dtTableR.Clear();
                return;
            }

            this.Cursor = Cursors.Wait;
            
            int curYear = (int)cmbYear.SelectedItem;
            RefreshSheetRight(curYear, GVar.LoginUser.OfficeCode, drv["account_code"].ToString());

            // The import panel is updated to the same account only while it is shown.
            if (GVar.ConfigDB.AddonWeblink && btnExcelImport.IsChecked == true && ucAcntYearlyCustImportPanel != null)
            {
                ucAcntYearlyCustImportPanel.Refresh(drv["account_code"].ToString(), drv["account_name"].ToString());
            }

            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region Spread 초기화
        /// <summary>
        /// Left-grid amounts are read-only, because input_amt and diff_amt come from the query and
        /// RefreshCustSum, not from typing.
        /// </summary>
        private void InitSpreadLeft()
        {
            dataGridLeft1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGridLeft1.SetColumnTypeNumber("bs_amt", GVar.ConfigDB.OptAmtDecNum, readOnly: true);
            dataGridLeft1.SetColumnTypeNumber("diff_amt", GVar.ConfigDB.OptAmtDecNum, readOnly: true);
            dataGridLeft1.SetColumnTypeNumber("input_amt", GVar.ConfigDB.OptAmtDecNum, readOnly: true);

        }

        /// <summary>
        /// The right grid's amt column is editable, and its footer total is shown with the
        /// configured number of decimals.
        /// </summary>
        private void InitSpreadRight()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid1.SetColumnTypeNumber("amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("amt", GVar.ConfigDB.OptAmtDecNum);
        }
        #endregion

        #region RefreshSheet
        /// <summary>
        /// Loads the accounts for the year and office, each with its balance and the summed
        /// customer input. Sets the left grid's source, and after an import can reselect a row.
        /// </summary>
        public void RefreshSheetLeft(int _year, int _ocode)
        {
            this.Cursor = Cursors.Wait;

            // Left spread column 구성
            // 그동안 등록한 입력작업하기 위한 과목들 ==> account_yearly_bs 에 조회용과목들 가져오려면 아래와 같이.
            StringBuilder buf = new StringBuilder();
            buf.AppendFormat("SELECT m.account_code, {0}.name AS account_name", AccountsTable.TransTblAlias("a"));
            // The balance is dr_amt, or cr_amt when dr_amt is NULL.
            buf.Append(", IF(m.dr_amt IS NULL, m.cr_amt, m.dr_amt) AS bs_amt");
            buf.Append(", SUM(b.amt) AS input_amt");
            buf.Append(" FROM account_yearly_bs AS m");
            buf.Append(" INNER JOIN accounts a ON m.account_code = a.code");
            buf.Append(AccountsTable.TransTblJoin("accounts", "a"));
            // LEFT JOIN keeps accounts that have no customer rows. SUM then yields NULL input_amt
            // for them.
            buf.Append(" LEFT JOIN account_yearly_cust b ON m.yyyy = b.yyyy AND m.ocode = b.ocode AND m.account_code = b.account_code");
            buf.AppendFormat(" WHERE m.yyyy={0}", _year);
            buf.AppendFormat(" AND m.ocode={0}", _ocode);
            buf.Append(" GROUP BY m.account_code, a.name, IF(m.dr_amt IS NULL, m.cr_amt, m.dr_amt)");
            buf.Append(" ORDER BY m.account_code");

            string sql = buf.ToString();
            // The previous table is disposed before it is replaced.
            if (m_dtTableL != null) m_dtTableL.Dispose();
            m_dtTableL = GVar.Db.GetDataTable(sql);
            if (m_dtTableL == null) return;

            // 컬럼 계산식 추가
            m_dtTableL.Columns.Add("diff_amt", typeof(double), "bs_amt - input_amt");
            m_dtTableL.AcceptChanges();
            // The account_code key lets RefreshCustSum find the left row with Rows.Find.
            GVar.Db.CreateTablePrimaryKey(m_dtTableL, new string[]{"account_code"});

            dataGridLeft1.ItemsSource = m_dtTableL;
            if (GVar.ConfigDB.AddonWeblink && m_isExcelImport)
            {
                if (!string.IsNullOrEmpty(s_returnAcntCode))        // 임포트작업할때 포커스 줄 과목을 설정했을때
                {
                    // The code is put into the filter as a quoted string, so the filter compares it
                    // as text.
                    DataRow[] rows = m_dtTableL.Select("account_code = '" + s_returnAcntCode.Replace("'", "''") + "'");
                    if (rows != null && rows.Length > 0)
                    {
                        // The row's position in the DataTable is used as the grid's list index to
                        // select it.
                        int index = m_dtTableL.Rows.IndexOf(rows[0]);
                        dataGridLeft1.SelectedItem = dataGridLeft1.GetRowByListIndex(index);
                        m_isExcelImport = false;
                    }
                }
                else
                {
                    dataGridLeft1.SelectedItem = dataGridLeft1.GetRowByListIndex(0);
                }
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads one account's customer rows, then adds the blank entry row and puts focus on its
        /// name cell. The stored year, office and account are what AddNewRow, DeleteDetail,
        /// RefreshCustSum and printing use later.
        /// </summary>
        private void RefreshSheetRight(int _year, int _ocode, string _acntCode)
        {
            m_year = _year;     // save
            m_ocode= _ocode;
            m_acntCode = _acntCode;
            StringBuilder buf = new StringBuilder();
            buf.Append("SELECT m.*");
            buf.Append(", c.co_name");
            buf.Append(" FROM account_yearly_cust m");
            // The INNER JOIN with account_cust supplies co_name, and rows whose customer code has
            // no match there are not listed.
            buf.Append(" INNER JOIN account_cust c ON m.ac_ccode = c.code");
            buf.AppendFormat(" WHERE m.yyyy={0}", _year);
            buf.AppendFormat(" AND m.ocode={0}", _ocode);
            // A null account code becomes empty text; backslashes and quotes are doubled before
            // the code is placed inside the quoted literal.
            buf.AppendFormat(" AND m.account_code='{0}'", (_acntCode ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''"));
            buf.Append(" ORDER BY c.co_name");
            
            string sql = buf.ToString();
            if (m_dtTableR != null) m_dtTableR.Dispose();
            m_dtTableR = GVar.Db.GetDataTable(sql);
            if (m_dtTableR == null) return;

            // The ac_ccode key is used by the duplicate check in GridColumn_CoName_Validate and to
            // find rows in DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTableR, new string[]{"ac_ccode"});
            dataGrid1.ItemsSource = m_dtTableR;
            // The blank row is added after the grid is bound, and focus moves to it so typing can
            // begin in co_name.
            AddNewRow();
            tableView1.MoveLastRow();

            if (dataGrid1.CurrentColumn != dataGrid1.Columns["co_name"])
            {
                dataGrid1.CurrentColumn = dataGrid1.Columns["co_name"];
            }
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
        }
        #endregion
        #region Control Methods

        /// <summary>
        /// Deletes the selected customer rows from the database and the table, and returns how many
        /// were deleted.
        /// </summary>
        private int DeleteDetail()
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return 0;
            }

            // A table with one row or fewer holds nothing beyond the blank entry row, so there is
            // nothing to delete.
            if (m_dtTableR.Rows.Count <= 1)
            {
                return 0;
            }

            // 데이터 범위 설정
            bool Unselect;
            // SelectRowsToDelete fixes which rows are affected and reports, through Unselect,
            // whether the selection should be cleared if the user cancels.
            if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTableR, out Unselect))
            {
                return 0;
            }

            string cap = Properties.Resources.Str00321;
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count), cap) == MessageBoxResult.No)
            {
                if (Unselect) dataGrid1.UnselectAll();
                return 0;
            }

            // 먼저 선택된 Row의 키를 배열에 넣어둔다.
            string[] keys = new string[dataGrid1.SelectedItems.Count];
            string[] accounts = new string[dataGrid1.SelectedItems.Count];
            int idx = 0;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                keys[idx] = drv[m_dbObject.KeyField].ToString();
                accounts[idx] = drv["ac_ccode"].ToString();
                idx++;
            }

            // DB 및 DataTable 삭제 처리
            int row = 0;
            // Stops at the first row that fails validation or deletion and returns the count so
            // far. Rows deleted before it stay deleted: with three rows selected and the second
            // rejected, the result is 1.
            for (int i = 0; i < keys.Length; i++)
            {
                if (!m_dbObject.IsValidDelete(m_year.ToString(), m_ocode.ToString(), keys[i]))
                {
                    if (m_dbObject.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);
                    return row;
                }

                if (m_dbObject.DeleteRow(keys[i]) == false)
                {
                    return row;
                }

                row++;
                // Removes the row from the local table by its ac_ccode key only after the database
                // delete succeeded.
                GVar.Db.DataRowDelete(m_dtTableR, accounts[i]);
            }

            return row;
        }

        /// <summary>
        /// Creates the blank entry row through m_dbObject, with the year, office and account of the
        /// last right-grid load. ac_ccode stays empty until a customer is chosen.
        /// </summary>
        private DataRow AddNewRow()
        {
            DataRow dtRow = m_dbObject.GetNewRow(m_dtTableR);

            dtRow["yyyy"] = this.m_year;
            dtRow["ocode"] = m_ocode;
            dtRow["account_code"] = m_acntCode;
            dtRow["data_creator"] = GVar.LoginUser.UserCode;
            dtRow["data_updater"] = GVar.LoginUser.UserCode;
            return dtRow;
        }
        #endregion

        #region TableView Events

        /// <summary>
        /// Handles Enter in an open co_name editor.
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
			
			if (dataGrid1.View.ActiveEditor == null) return;
			if (!new string[] { "co_name" }.Contains(dataGrid1.CurrentColumn.FieldName)) return;

			string fieldValue = string.Empty;
			string editorValue = string.Empty;

			if (dataGrid1.GetFocusedValue() != null)
			{
				fieldValue = dataGrid1.GetFocusedValue().ToString();
			}
			if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
			{
				editorValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
			}

			// When both the stored value and the typed text are empty, the editor value is set to
			// 1 and then back to empty text, so the editor goes through a value change and ends
			// empty.
			if (fieldValue == string.Empty && editorValue == string.Empty)
			{
				dataGrid1.View.ActiveEditor.EditValue = 1;
				dataGrid1.View.ActiveEditor.EditValue = string.Empty;
			}
		}

        /// <summary>
        /// Opens the customer search, seeded with the typed text and limited to the current office.
        /// </summary>
        private void GridColumn_CoName_Validate(object sender, GridCellValidationEventArgs e)
        {
            AcntCustomersFindWindow.Params param = new AcntCustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.Ocode = m_ocode;
            DataRow selectedRow = TableBase.ShowFindWindow(new AccountCustTable.DataFind(), param, Window.GetWindow(this));
            if (selectedRow != null)
            {
                DataRow dtr = ((DataRowView)e.Row).Row;
                // Choosing a customer already present in the right table fails validation and
                // keeps the editor open with a message.
                if (m_dtTableR.Rows.Find(selectedRow["code"]) != null)      // 기존 code와 중복 방지
                {
                    e.IsValid = false;
                    e.ErrorContent = Properties.Resources.Str05959;     // 이미 등록된 코드입니다.
                    MsgBox.ShowInformation(e.ErrorContent.ToString());
                    return;
                }
                // ac_ccode is set before the editor shows the chosen name. Once the edit commits,
                // CellValueChanged for co_name runs the insert with the key already filled.
                dtr["ac_ccode"] = selectedRow["code"];
                dataGrid1.View.ActiveEditor.EditValue = selectedRow["co_name"];
            }
            else
            {
                // A cancelled search closes the editor. If Enter caused the validation, the focus
                // stays on this cell.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                    dataGrid1.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Saves each committed cell edit: an insert for the blank row once a customer name is set,
        /// an update for existing rows. Amount changes also refresh the left total.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newValue = e.Value;
            DataRow dtRow = ((DataRowView)e.Row).Row;

            // Save (입력 잘못되면 취소하기 때문에 조치 이후에 처리.)
            if (e.Value == DBNull.Value)
            {
                // A cleared cell is stored as the non-null default for the column's type, so later
                // comparisons and saves never see DBNull.
                newValue = GVar.Db.GetDbNotNullValue(m_dtTableR.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = newValue;
            }

            // Nothing is saved when the value did not change.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue)) return;

            // Read-only users get a message and the edit is undone.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);      // 권한없음.
                RowRejectChanges(dtRow, e.RowHandle);
                return;
            }

            int drvRowIdx = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // For the blank row only the co_name change triggers an insert. Edits to other columns
            // are blocked there by tableView1_ShowingEditor.
            if (dtRow.RowState == DataRowState.Added)
            {
                //// INSERT
                if (e.Column.FieldName != "co_name") return;

                // Data Validation before InsertRow()
                DataRow dr = dtRow;
                if (m_dbObject.IsValidInput(SaveMode.ADDNEW, dr) == false)
                {
                    if (m_dbObject.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);

                    // After failed validation the name cell gets its old value back. The row stays
                    // in the Added state.
                    dr[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // A successful insert turns the blank row into a saved row, so a new blank row is
                // appended for the next entry.
                if (m_dbObject.InsertRow(dr))
                {
                    AddNewRow();
                }
            }
            else
            {
                // An edit that produced a proposed version without changing the value is closed
                // here. Otherwise it would stay open while the update runs.
                if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
                {
                    // 같은 값을 입력했다. 편집상태를 종결한다.
                    dtRow.EndEdit();
                }
                // A failed update restores the row's original values in the table.
                if (!UpdateDetail(dtRow, e.Column.FieldName, drvRowIdx))
                {
                    dtRow.RejectChanges();
                }
            }
            if (e.Column.FieldName == "amt")
            {
                RefreshCustSum();
            }
        }

        /// <summary>
        /// Undoes a refused edit. A new blank row is added and focus moves to it, because
        /// RejectChanges removes an Added row from the table.
        /// </summary>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            if (dtRow.RowState == DataRowState.Added)
            {
                dtRow.RejectChanges();
                AddNewRow();
                tableView1.MoveNextRow();
                return;
            }

            dtRow.RejectChanges();
        }

        // 총계 Refresh
        private void RefreshCustSum()
        {
            // Sums amt in the right table and writes the result into the matching left row's
            // input_amt, which also updates diff_amt. With amounts 300, 200 and a blank row,
            // input_amt becomes 500, and a balance of 800 then shows a difference of 300. A table
            // holding only the blank row, or no set amounts, gives NULL.
            double? sum;
            if (m_dtTableR.Rows.Count <= 1)
            {
                sum = null;
            }
            else
            {
                // Sum skips NULL amounts, including the blank row's amount. The result is
                // converted to double, and NULL when no amount is set.
                object sumMonth = m_dtTableR.Compute("Sum(amt)", string.Empty);
                sum = (sumMonth == null || sumMonth == DBNull.Value) ? (double?)null : Convert.ToDouble(sumMonth);
            }

            // Nothing is written when the current account is not in the left table.
            DataRow drP = m_dtTableL.Rows.Find(m_acntCode);
            if (drP == null) return;

            if (sum == null)
            {
                drP["input_amt"] = DBNull.Value;
            }
            else
            {
                drP["input_amt"] = sum;
            }
        }

        // UPDATE, Validation Fail시 false
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Saves one edited existing row. Returns false when the user is read-only, validation
            // fails or the update fails; the caller then rejects the row's changes.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);      // 권한없음.
                return false;
            }

            // The updater is set before validation so that both the validation and the update see
            // it.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // Data Validation before UpdateRow()
            if (m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return false;
            }

            if (m_dbObject.UpdateRow(_dtRow) == false)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Passes the change of current row to the grid's own selection handling.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }

        /// <summary>
        /// When Enter moves focus into a column that cannot be edited, focus moves on to the next
        /// cell. If several such columns follow one another, this repeats through the event it
        /// raises again.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded) return;
            // Column changes made with the mouse or Tab are left alone.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) return;

            if (!IsTabStopColumn(e.NewColumn.FieldName))        // TABSTOP 아니면 다음으로
            {
                tableView1.MoveNextCell();
            }
        }

        /// <summary>
        /// Columns missing from the grid, or with AllowEditing set to False, are not stops; Default
        /// and True both count as stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool Result = true;
            if (dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Until a customer is chosen, the blank row allows editing only in co_name, so no amount
        /// can be typed before the row has its key.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (((DataRowView)e.Row)["ac_ccode"].ToString() == string.Empty &&
                e.Column.FieldName != "co_name")
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Shows or hides the import panel according to the toggle state, only with the add-on on.
        /// </summary>
        private void btnExcelImport_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonWeblink)
            {
                System.Windows.Controls.Primitives.ToggleButton btn = (System.Windows.Controls.Primitives.ToggleButton)sender;
                ClearCheckOtherButtons(btn);

                ShowDetailPanel(btn.IsChecked == true);
            }
        }

        /// <summary>
        /// btnExcelImport is the only button here, so clicking it leaves its own state unchanged.
        /// </summary>
        private void ClearCheckOtherButtons(System.Windows.Controls.Primitives.ToggleButton btn)
        {
            // 다른 버튼들은 체크 해제
            if (btn != btnExcelImport) btnExcelImport.IsChecked = false;
        }

        /// <summary>
        /// Shows or hides the import column beside the grids.
        /// </summary>
        private void ShowDetailPanel(bool _isShow)
        {
            string acntCode = string.Empty;
            string acntName = string.Empty;

            // Hiding keeps the current column width so the next show restores it.
            if (!_isShow)
            {
                m_oldGridLen = colDef1.Width;
                colDef1.Width = new GridLength(0);
                gdSplit1.Visibility = Visibility.Collapsed;
                rightPanel.Visibility = Visibility.Collapsed;
                ucAcntYearlyCustImportPanel.Visibility = Visibility.Collapsed;
                return;
            }

            // Uses the last selected left row. With no selection the panel gets empty code and
            // name.
            foreach (DataRowView drv in dataGridLeft1.SelectedItems)
            {
                acntCode = drv.Row["account_code"].ToString();
                acntName = drv.Row["account_name"].ToString();
            }

            // The panel is created with the first account it shows and added to rightPanel once.
            if (ucAcntYearlyCustImportPanel == null)
            {
                ucAcntYearlyCustImportPanel = new AcntYearlyCustImportPanel(this, acntCode, acntName);
                this.rightPanel.Children.Add(ucAcntYearlyCustImportPanel);
            }

            // Restores the saved width and reloads the panel for the selected account on every
            // show.
            colDef1.Width = m_oldGridLen;
            gdSplit1.Visibility = Visibility.Visible;
            rightPanel.Visibility = Visibility.Visible;
            ucAcntYearlyCustImportPanel.Visibility = Visibility.Visible;
            ucAcntYearlyCustImportPanel.Refresh(acntCode, acntName);
        }
    }
}
