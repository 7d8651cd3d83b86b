/*
 * Shows and edits per-account yearly amounts in a grid for one year and the logged-in user's
 * office. Each cell change is saved straight to the database, and a chain of category totals is
 * kept below the grid. On load, the grid and the year list are built; once the content is
 * rendered, view and input rights are checked and a query is fired. The query goes through
 * RefreshSheet, which reloads the table, and then RefreshSum, which recomputes the totals. The
 * grid keeps one blank added row at its end: choosing an account there inserts the row and appends
 * another blank one. Edits on saved rows go through UpdateDetail, and m_year and m_ocode from the
 * last query key every write, delete, print header and sale-cost dialog.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class AcntYearlyIsUC : MdiChildCommon
	{
		/// <summary>
		/// Source table read in the FROM clause of RefreshSheet; its rows are joined to accounts on
		/// account_code.
		/// </summary>
		private const string TABLE_NAME = "account_yearly_is";

		/// <summary>
		/// Row validator and writer for inserts, updates and deletes; its KeyField3 names the
		/// column read as the delete key, and LastInvalidErrMessage carries the reason a check
		/// failed.
		/// </summary>
		private DbObject.AccountYearlyIsTable m_dbObject;
		/// <summary>
		/// Grid data source, replaced on every query with the old one disposed first; keyed on
		/// account_code so Rows.Find can catch duplicates, and read by Compute in SumCategory.
		/// </summary>
		private DataTable m_dtTable;

		private MjLib.IConfigManager m_cfgForm, m_cfgGrid;

		/// <summary>
		/// Set when the user lacks INPUT rights; checked again in CellValueChanged, UpdateDetail
		/// and before opening the sale-cost dialog, since grid editing alone is not the only way to
		/// change values.
		/// </summary>
		private bool m_isReadOnlyAuth;
		/// <summary>
		/// Year and office of the loaded sheet, set only by RefreshSheet; they can differ from the
		/// combo until the next query runs.
		/// </summary>
		private int m_year;
		private int m_ocode;

		public AcntYearlyIsUC()
		{
			InitializeComponent();

			m_isReadOnlyAuth = false;

			m_dbObject = new DbObject.AccountYearlyIsTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// The grid config is looked up by the form config's ID, so the form config must be
			// loaded first.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Either failure closes the child window before any data is queried.
			if (!LoadedCommon(m_cfgForm)) { Close(); return; }
			if (!InitControls()) { Close(); return; }
		}

		private bool InitControls()
		{
			InitSpread();

			// Ten years, newest first: if the current year is Y, the list runs from Y down to Y-9,
			// and index 1 below selects Y-1.
			int[] arrYear = new int[10];
			for (int i = 0; i < arrYear.Length; i++)
			{
				arrYear[i] = DateTime.Today.Year - i;
			}

			cmbYear.ItemsSource = arrYear;
			// This first selection has no removed items, so cmbYear_SelectionChanged ignores it
			// and the first query waits for ContentRendered.
			cmbYear.SelectedIndex = 1;

			return true;
		}

		private void InitSpread()
		{
			//그리드 스타일(격자무늬, 파란색 제목줄) 설정
			dataGrid1.SetMjStyle(m_cfgGrid, this,
				MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
			
			//자료생성자, 자료수정자, 자료생성일, 자료수정일 컬럼 UserName 콤보박스 설정
			cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

			//금액 컬럼 숫자 설정
			dataGrid1.SetColumnTypeNumber("amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Without view rights, the window closes before any data loads.
			if (!GVar.Auth.CheckAuth(this.GetType().Name,
				DbObject.AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }

			if (!GVar.Auth.GetValue(this.GetType().Name,
				DbObject.AuthorityType.INPUT, false, true))
			{
				m_isReadOnlyAuth = true;
				tableView1.AllowEditing = false;
				btnDel.IsEnabled = false;
			}

			// The first load simulates a click so it follows the same path as F5 and year changes.
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			ClosingCommon(m_cfgForm);

			dataGrid1.MjSaveLayout(); //그리드 레이아웃 저장
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					// While a cell editor is open, Escape is left to the grid to cancel the edit
					// rather than close the window.
					if (dataGrid1.View.ActiveEditor != null) return; //편집기가 Active된 상태면 바로 리턴

					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						Modules.ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;

				case Key.F4:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; //조합키중 하나 눌려있으면 리턴
					Modules.ControlsUtil.PerformClick(btnDel);
					e.Handled = true;
					break;

				case Key.F5:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; //조합키중 하나 눌려있으면 리턴
					Modules.ControlsUtil.PerformClick(btnQuery);
					e.Handled = true;
					break;

				case Key.F7:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; //조합키중 하나 눌려있으면 리턴
					Modules.ControlsUtil.PerformClick(btnPrint);
					e.Handled = true;
					break;

				case Key.F8:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; //조합키중 하나 눌려있으면 리턴
					Modules.ControlsUtil.PerformClick(btnExcel);
					e.Handled = true;
					break;
			}
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// The success message appears only when at least one row was actually deleted.
			if (DeleteDetail() > 0)
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing has its own right, separate from the form's view right.
			if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
			{
				MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
			content.Header.Title = Title;
			content.Header.LeftText = GVar.LoginUser.OfficeName;
			// The header uses m_year, the year of the loaded data.
			content.Header.CenterText = string.Format(Properties.Resources.Str06898,
				m_year);

			dataGrid1.PrintDialog(content, false);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			// SelectedItem is a boxed int from the year array built in InitControls.
			int year = (int)cmbYear.SelectedItem;
			// If the load fails, the totals and focus are left as they were.
			if (!RefreshSheet(year, GVar.LoginUser.OfficeCode)) return;

			//계정별합계 새로고침
			RefreshSum();

			//그리드 포커스 설정
			dataGrid1.View.Focus();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void cmbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A selection with nothing removed is the initial one, so only real year changes
			// trigger a query.
			if (e.RemovedItems.Count == 0) return;

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private bool RefreshSheet(int _year, int _ocode)
		{
			// Stored before the query so AddNewRow below stamps the new year and office on the
			// blank row.
			m_year = _year;
			m_ocode = _ocode;

			dataGrid1.SelectedItems.Clear();

			StringBuilder sb = new StringBuilder();
			sb.Clear();
			sb.Append("SELECT a.*");
			// cate_code and balance_side come from accounts for SumCategory, and account_name
			// feeds the editable name column.
			sb.Append(", b.name AS account_name, b.cate_code, b.balance_side");
			sb.AppendFormat(" FROM {0} a", TABLE_NAME);
			sb.Append(" INNER JOIN accounts b ON a.account_code=b.code");
			sb.AppendFormat(" WHERE a.yyyy={0}", _year);
			sb.AppendFormat(" AND a.ocode={0}", _ocode);
			sb.Append(" ORDER BY a.account_code");
			string sqlText = sb.ToString();

			if (m_dtTable != null) m_dtTable.Dispose();
			// A null result counts as a failed load, and the caller then skips the sum refresh.
			m_dtTable = GVar.Db.GetDataTable(sqlText); if (m_dtTable == null) return false;

			// The key on account_code is what the duplicate check in
			// GridColumn_AccountName_Validate uses.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new String[] { "account_code" });
			dataGrid1.ItemsSource = m_dtTable;

			//신규행 추가 및 포커스 셀 설정
			AddNewRow();
			// Focus lands on the blank row at the end, in the account name column, the only cell
			// editable before an account is chosen.
			tableView1.MoveLastRow();

			if (dataGrid1.CurrentColumn != dataGrid1.Columns["account_name"])
				dataGrid1.CurrentColumn = dataGrid1.Columns["account_name"];

			//포커스 행 선택
			dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

			return true;
		}

		/// <summary>
		/// Returns how many rows were deleted; zero means the user was refused, cancelled or had
		/// nothing to delete.
		/// </summary>
		private int DeleteDetail()
		{
			if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.DEL, false, true, true))
				return 0;

			//그리드 내에 자료가 없으면 리턴
			if (m_dtTable.Rows.Count <= 1) return 0;

			//그리드 내에서 선택된 행이 없는 경우 현재행 선택(Enter키로 삭제 지원) 기능 수행
			bool isSelectedRow;
			// A row count of one or less means only the blank new row exists, which the check
			// above treats as nothing to delete.
			if (!DbObject.TableBase.SelectRowsToDelete(dataGrid1, m_dtTable, out isSelectedRow)) return 0;

			//삭제 메시지박스
			string caption = Properties.Resources.Str00321;
			string msgText = string.Format(Properties.Resources.Str04025,
				Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);

			// On No, only a selection made by SelectRowsToDelete itself is cleared; rows the user
			// selected stay selected.
			if (MjLib.MsgBox.ShowYesNo(msgText, caption, false) == MessageBoxResult.No)
			{
				if (isSelectedRow) dataGrid1.UnselectAll();
				return 0;
			}

			//삭제체크된 행의 키필드값 얻기
			string[] selectedCodes = new string[dataGrid1.SelectedItems.Count];

			int i = 0;
			// Keys are copied into an array first, and the loop below works from that array while
			// rows are removed from the table.
			foreach (DataRowView drv in dataGrid1.SelectedItems)
			{
				selectedCodes[i++] = drv[m_dbObject.KeyField3].ToString();
			}

			//삭제체크된 항목에 대해 삭제 수행
			MjWpfForms.ProgressDialog progressDlg = null;

			// A progress dialog is shown only when more than one row is deleted.
			if (selectedCodes.Length > 1)
			{
				progressDlg = new MjWpfForms.ProgressDialog();
				progressDlg.Show(this.Owner, Properties.Resources.Str04026, selectedCodes.Length);
			}

			int countDeleted = 0;
			for (int i2 = 0; i2 < selectedCodes.Length; i2++)
			{
				// The first invalid row stops the loop, and rows deleted before it stay deleted:
				// with three rows selected and the second invalid, 1 is returned.
				if (!m_dbObject.IsValidDelete(m_year.ToString(), m_ocode.ToString(), selectedCodes[i2]))
				{
					if (progressDlg != null) progressDlg.Close();

					if (m_dbObject.LastInvalidErrMessage != string.Empty)
						MessageBox.Show(m_dbObject.LastInvalidErrMessage);
					else
						MessageBox.Show(Properties.Resources.Str03985);

					return countDeleted;
				}

				// A database failure also stops the loop with the partial count; no message is
				// shown here.
				if (!m_dbObject.DeleteRow(m_year.ToString(), m_ocode.ToString(), selectedCodes[i2], true))
				{
					if (progressDlg != null) progressDlg.Close();
					return countDeleted;
				}

				countDeleted++;

				// The grid row is removed only after the database delete succeeded, so table and
				// database stay in step.
				GVar.Db.DataRowDelete(m_dtTable, selectedCodes[i2]); //데이터테이블에서 행제거

				if (progressDlg != null) progressDlg.Increase();
			}

			if (progressDlg != null) progressDlg.Close();

			return countDeleted;
		}

		/// <summary>
		/// Appends the blank row that new entries are typed into, stamped with the loaded year,
		/// office and current user as creator and updater.
		/// </summary>
		private DataRow AddNewRow()
		{
			DataRow dtRow = m_dbObject.GetNewRow(m_dtTable);

			dtRow["yyyy"] = m_year;
			dtRow["ocode"] = m_ocode;

			dtRow["data_creator"] = GVar.LoginUser.UserCode;
			dtRow["data_updater"] = GVar.LoginUser.UserCode;

			return dtRow;
		}


		private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Handles Enter only inside an open editor in the account or charge name columns.
			if (e.Key != Key.Return) return;
			if (dataGrid1.View.ActiveEditor == null) return; //편집기 Active 여부 체크

			//셀 Enter키에 대한 콤보박스 선택기능 지원
			//TextEdit, LookUpEdit에서만 동작함
			if (!new String[] { "account_name", "charge_name" }
				.Contains(dataGrid1.CurrentColumn.FieldName)) return;

			string v1 = string.Empty;
			string v2 = string.Empty;

			if (dataGrid1.GetFocusedValue() != null)
				v1 = dataGrid1.GetFocusedValue().ToString();

			if (dataGrid1.View.ActiveEditor != null
				&& dataGrid1.View.ActiveEditor.EditValue != null)
				v2 = dataGrid1.View.ActiveEditor.EditValue.ToString();

			//포커스 셀이 변경되면 무조건 콤보박스 팝업을 초기화하여 리스트를 어두운 색으로 표시
			//해당 셀에 이전 값이 표시되어 있는 경우 콤보박스에 포커스 이동시 전체 항목을 선택된 항목으로 보여주어서
			//Enter키에 의한 콤보박스 선택 기능에서 어두운 색상의 리스트에서 선택하는 느낌을 줌.
			//Enter키에 의한 선택 표시가 안되는 분위기를 방지하기 위해 포커스 셀을 건너 뛸 때는 가급적 빈 셀로 진입
			if (v1 == string.Empty && v2 == string.Empty)
			{
				// Setting a non-empty value first makes the following empty assignment a real
				// change, which resets the editor even when it was already empty.
				dataGrid1.View.ActiveEditor.EditValue = 1;
				dataGrid1.View.ActiveEditor.EditValue = string.Empty;
			}
		}

		private void GridColumn_AccountName_Validate(object sender, GridCellValidationEventArgs e)
		{
			//신규추가된 행과 수정된 행이 Validate 됨

			AcntFindWindow.Params p = new AcntFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
			p.AccountKinds = new sbyte[] { 4 };

			// The finder starts from the typed text, limited to account kind 4; a null result
			// means nothing was picked.
			DataRow dtRow = DbObject.TableBase.ShowFindWindow(new DbObject.AccountsTable.DataFind(), p, Window.GetWindow(this));
			if (dtRow != null)
			{
				DataRow v_row = ((DataRowView)(e.Row)).Row; //현재행에 대한 DATAROW

				// An account already on the sheet is refused, so each account appears at most once
				// per year and office.
				if (m_dtTable.Rows.Find(dtRow["code"]) != null)
				{
					e.IsValid = false;
					e.ErrorContent = Properties.Resources.Str06899;

					MjLib.MsgBox.ShowInformation(e.ErrorContent.ToString());
					return;
				}

				// The code goes onto the row directly, while the name goes through the editor;
				// committing that name raises CellValueChanged for account_name, which is what
				// saves a new row.
				v_row["account_code"] = dtRow["code"];
				dataGrid1.View.ActiveEditor.EditValue = dtRow["name"];
			}
			else
			{
				// With no account picked, the editor is closed, and with Enter the focus stays on
				// the same cell.
				dataGrid1.View.HideEditor(); //에디터 숨김. 숨기지 않으면 다시 에디터가 팝업될 수 있음

				if (dataGrid1.IsEnterKeyPressed) //Enter 키 입력시
					dataGrid1.StayCurrentCell(e);
			}
		}

		private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			object value = e.Value;
			DataRow v_row = ((DataRowView)(e.Row)).Row;

			// A cleared cell gets the column type's non-null default, which is written back to the
			// row before comparing.
			if (value == DBNull.Value)
			{
				value = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
				v_row[e.Column.FieldName] = value;
			}

			// OldValue is null on a fresh cell of the blank new row, so the static Equals is used
			// to compare it safely.
			if (e.OldValue == value
				|| object.Equals(e.OldValue, value)) return; //변경된 내용이 없으면 리턴

			// Without input rights, the change is undone; on the blank row this also recreates it
			// through RowRejectChanges.
			if (m_isReadOnlyAuth) //입력 권한이 없는 경우
			{
				MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
				RowRejectChanges(v_row, e.RowHandle);

				return;
			}

			int v_i = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

			if (v_row.RowState == System.Data.DataRowState.Added) // 신규행 저장 처리
			{
				// A new row is saved only once its account name is committed, meaning an account
				// was chosen in validation.
				if (e.Column.FieldName != "account_name") return;

				DataRow dtRowSave = v_row;

				if (!m_dbObject.IsValidInput(SaveMode.ADDNEW, dtRowSave))
				{
					if (m_dbObject.LastInvalidErrMessage != string.Empty)
						MessageBox.Show(m_dbObject.LastInvalidErrMessage);
					else
						MessageBox.Show(Properties.Resources.Str03985);

					RowRejectChanges(dtRowSave, e.RowHandle);
					return;
				}

				// After a successful insert, a fresh blank row is appended so there is always one
				// at the end.
				if (m_dbObject.InsertRow(dtRowSave, true))
				{
					//신규행 추가
					AddNewRow();
				}
			}
			else //기존행 저장 처리
			{
				// An unchanged row still holding a proposed version has its edit ended so it does
				// not stay dirty.
				if (v_row.RowState == DataRowState.Unchanged
					&& v_row.HasVersion(DataRowVersion.Proposed)) // 리턴 후 Dirty 원인 제거
					v_row.EndEdit();

				// Any validation or database failure rolls the row back to its last accepted
				// values.
				if (!UpdateDetail(v_row, e.Column.FieldName, v_i)) //에러발생시 롤백 처리
					v_row.RejectChanges();
			}

			//계정별합계 새로고침
			RefreshSum();
		}

		private void RowRejectChanges(DataRow dtRow, int _rowHandle)
		{
			// RejectChanges on an added row removes it from the table, so a new blank row is added
			// and focus moves onto it.
			if (dtRow.RowState == DataRowState.Added) // 신규행의 경우 마지막행으로 이동 필요
			{
				dtRow.RejectChanges();
				AddNewRow();

				tableView1.MoveNextRow();
			}
			else
			{
				dtRow.RejectChanges(); //해당 행을 처음 상태로 되돌림
			}
		}

		private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
		{
			// Stamps the current user as updater before validation, so the check and the write
			// both see it.
			if (m_isReadOnlyAuth) { MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008); return false; } //입력 권한 체크

			_dtRow["data_updater"] = GVar.LoginUser.UserCode;

			if (!m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow))
			{
				if (m_dbObject.LastInvalidErrMessage != string.Empty)
					MessageBox.Show(m_dbObject.LastInvalidErrMessage);
				else
					MessageBox.Show(Properties.Resources.Str03985);

				return false;
			}

			if (!m_dbObject.UpdateRow(_dtRow, true)) return false;

			return true;
		}

		private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			if (!this.IsLoaded) return;
			// Column skipping applies only to moves made with Enter; mouse and Tab moves are left
			// alone.
			if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) return;

			//셀 탭 정지 옵션 처리
			if (!IsTabStopColumn(e.NewColumn.FieldName)) tableView1.MoveNextCell();
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			dataGrid1.RowChangedSelection(e);
		}

		private bool IsTabStopColumn(string _fieldName)
		{
			bool v_rtn = true;

			// A missing column, or one whose AllowEditing is explicitly False, is not a stop;
			// Default or True counts as a stop.
			if (dataGrid1.Columns[_fieldName] == null) return false;
			if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
				v_rtn = false;

			return v_rtn;
		}

		private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			string accountCode = ((DataRowView)e.Row)["account_code"].ToString();
			// Until an account code is set, only the account name cell can open an editor.
			if (accountCode == string.Empty
				&& e.Column.FieldName != "account_name")
			{
				e.Cancel = true;
				return;
			}

			// For sale-cost accounts the amount is never typed: the editor is always cancelled, a
			// dialog computes the value when input is allowed, and focus then moves on.
			if (e.Column == col_amt
				&& DbObject.AccountsTable.IsSaleCostAccount(accountCode))
			{
				e.Cancel = true;

				if (m_isReadOnlyAuth)
				{
					MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
				}
				else //원가계산 에디터 표시
				{
					AcntYearlySaleCostWindow dlg = new AcntYearlySaleCostWindow(m_year, m_ocode, accountCode);
					dlg.Owner = this.Owner;

					if (dlg.ShowDialog() == true)
					{
						//금액 입력시 포커스 이동 필요
						dataGrid1.SetCellValue(e.RowHandle, e.Column, dlg.SaleCost);
					}
				}

				tableView1.MoveNextCell();
			}
		}

		/// <summary>
		/// Category nets are chained into running subtotals. For example, with 410=1000, 420=600,
		/// 430=100, 440=50, 450=20 and 460=30, txt3 shows 400, txt5 300, txt8 330 and txt10 300;
		/// subtotals show 0, while zero categories show blank.
		/// </summary>
		private void RefreshSum()
		{
			double sumTot = SumCategory("410", txt1, AccountDrCrType.Credit);
			sumTot -= SumCategory("420", txt2, AccountDrCrType.Debit);
			txt3.Text = sumTot.ToString();

			sumTot -= SumCategory("430", txt4, AccountDrCrType.Debit);
			txt5.Text = sumTot.ToString();

			sumTot += SumCategory("440", txt6, AccountDrCrType.Credit);
			sumTot -= SumCategory("450", txt7, AccountDrCrType.Debit);
			txt8.Text = sumTot.ToString();

			sumTot -= SumCategory("460", txt9, AccountDrCrType.Debit);
			txt10.Text = sumTot.ToString();
		}

		/// <summary>
		/// Nets amt within one category toward the requested side. With credit 500 and debit 80,
		/// Credit gives 420 and Debit gives -420; a category with no rows sums to DBNull, which is
		/// treated as 0.
		/// </summary>
		private double SumCategory(string _categoryCode, MjWpfControls.MjNumericBox _txtBox, AccountDrCrType _drcr)
		{
			double credit = 0;
			double debit = 0;

			double sumCategory = 0;

			object objSum = m_dtTable.Compute("SUM(amt)",
				string.Format("cate_code = '{0}' AND balance_side = {1}", _categoryCode, (sbyte)(int)AccountDrCrType.Credit));
			if (objSum != DBNull.Value) credit = (double)objSum;

			objSum = m_dtTable.Compute("SUM(amt)",
				string.Format("cate_code = '{0}' AND balance_side = {1}", _categoryCode, (sbyte)(int)AccountDrCrType.Debit));
			if (objSum != DBNull.Value) debit = (double)objSum;

			if (_drcr == AccountDrCrType.Credit)
			{
				sumCategory = credit - debit;
			}
			else
			{
				sumCategory = debit - credit;
			}

			if (sumCategory != 0) _txtBox.Text = sumCategory.ToString();
			else _txtBox.Text = string.Empty;

			return sumCategory;
		}
	}
}
