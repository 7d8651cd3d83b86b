/*
 * Builds a daily trial balance screen that shows, for one office, account totals from the first
 * day of the selected year through the selected date, along with category subtotals and a grand
 * total. Loading reads the saved form and grid settings, fills the office combo and sets the date
 * to today; rendering closes the screen if the user lacks view authority. RefreshSheet queries
 * account-level debit and credit sums, and AddCategorySum, CalcBalance and AddGrandTotal then
 * extend that same DataTable in that order before it is bound to the grid. Double-clicking an
 * account row opens the customer ledger screen, or refreshes the one already open.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using J3Main.Modules;

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]	/// <summary>
	/// 일계표
	/// </summary>
	public partial class AcntTotalTrialBalanceUC : MdiChildCommon
	{
		/// <summary>
		/// Form settings are keyed by this type's name and 1; the grid settings below are keyed by
		/// this object's ID, so this one must be created first.
		/// </summary>
		private MjLib.IConfigManager m_cfgForm; // NOTE: 폼설정
		private MjLib.IConfigManager m_cfgGrid; // NOTE: 그리드설정

		/// <summary>
		/// 생성자
		/// </summary>
		public AcntTotalTrialBalanceUC()
		{
			this.InitializeComponent();

			this.m_cfgForm = GMod.GetUserConfig(
				this.GetType().Name,
				1
			);

			this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		/// <summary>
		/// 창이 Load되었을 때
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// '_cfg...' 파일에서 컨트롤들 설정
			// '생성한 컨트롤들'에 초기셋팅 등.
			if (!this.InitControls())
			{
				// A failure in form setup or combo filling closes the screen before it can be
				// used.
				this.Close();
				return;
			}
		}

		private bool InitControls()
		{
			// 초기화
			if (!base.LoadedCommon(this.m_cfgForm))
			{
				// The common loader's failure reaches Window_Loaded, which then closes the screen.
				return false;
			}

			// 그리드 정의
			this.InitSpread();

			// 부서 초기화
			FillComboBoxUtil.Fill(this.cmbOffice
				, DbObject.OfficesTable.GetFillComboBoxData(false, 0, "")
				, FillComboBoxUtil.TopItemType.NONE
				, GVar.LoginUser.OfficeCode);
			//본부만 부서 콤보 활성화
			if (GVar.LoginUser.IsAdmin == false)
			{
				// The combo is already set to the login user's office, so a non-admin stays locked
				// to that office.
				this.cmbOffice.IsEnabled = false;
			}

			// 날짜 필드 오늘로 초기화
			this.dtpDate.ToDay();

			return true;
		}

		/// <summary>
		/// 그리드 초기셋팅
		/// </summary>
		private void InitSpread()
		{
			// 그리드 초기화
			dataGrid1.SetMjStyle(this.m_cfgGrid, this,
				MjDataGrid.MjDataGridStyle.VIEW,
				MjDataGrid.CustomSummaryType.None);

			// 숫자 타입 설정
			dataGrid1.SetColumnTypeNumber("debit_balance", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 차변잔액
			// All four amount columns use the configured decimal count, so the balance columns
			// added later in RefreshSheet show the same precision as the sums.
			dataGrid1.SetColumnTypeNumber("debit", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 차변금액
			dataGrid1.SetColumnTypeNumber("credit", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 대변금액
			dataGrid1.SetColumnTypeNumber("credit_balance", GVar.ConfigDB.OptAmtDecNum, false, false, true, false); // 대변잔액
		}

		/// <summary>
		/// 창이 표시되었을 때
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// 조회권한체크
			if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false))
			{
				// Authority is checked after rendering, so an unauthorized user briefly sees the
				// screen before it closes.
				this.Close();
				return;
			}
		}

		/// <summary>
		/// 창이 닫힐 때
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// 폼설정 저장
			base.ClosingCommon(this.m_cfgForm);

			// 그리드 개인화 저장
			this.dataGrid1.MjSaveLayout();
		}

		/// <summary>
		/// 버튼 키다운
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// F5, F7 and F8 with no modifier keys press the query, print and Excel buttons;
			// Handled stops the key from reaching child controls.
			if (e.Key == System.Windows.Input.Key.F5
				&& e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnQuery);

				e.Handled = true;
			}
			else if (e.Key == System.Windows.Input.Key.F7
				&& e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnPrint);

				e.Handled = true;
			}
			else if (e.Key == System.Windows.Input.Key.F8
				&& e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnExcel);

				e.Handled = true;
			}
			else if (e.Key == System.Windows.Input.Key.Escape)
			{
				// Escape closes only when no modifier is held; with a modifier it is left
				// unhandled.
				if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
				{
					ControlsUtil.PerformClick(btnClose);

					e.Handled = true;
				}
			}
		}

		#region ==================== 버튼 클릭

		/// <summary>
		/// 조회 버튼 클릭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			this.RefreshSheet();
		}

		#endregion

		#region ==================== 메서드

		/// <summary>
		/// Shows a wait cursor, builds and runs the query, adds category and total rows, computes
		/// balances, then binds the table; the cursor is reset only when the method reaches its
		/// end.
		/// </summary>
		private void RefreshSheet()
		{
			this.Cursor = System.Windows.Input.Cursors.Wait;

			System.Data.DataTable dt;

			StringBuilder sqlSb = new StringBuilder();
			// -1 means no temporary settlement entry exists for the month, so nothing is excluded.
			int except_midx = -1;

			// 정산금 계산에 의해 임시 저장된 데이타를 구함
			sqlSb.Length = 0;
			sqlSb.Append("SELECT m.accountbook_code FROM account_earnings_m m");
			sqlSb.AppendFormat(" WHERE m.yyyymm = {0}", this.dtpDate.DateTime.ToString("yyyyMM"));
			sqlSb.AppendFormat(" AND m.ocode = {0}", this.cmbOffice.SelectedValue);

			object obj = GVar.Db.ExecuteScalarObject(sqlSb.ToString());
			if (obj != null && obj != DBNull.Value)
			{
				// The scalar is unboxed straight to int, so a non-int column type would throw
				// here.
				except_midx = (int)obj;
			}

			sqlSb.Length = 0;
			// Every row from this outer query gets lv 9; AddGrandTotal sums only those rows and
			// only they open a ledger.
			sqlSb.AppendFormat("SELECT a.cate_code, s.account_code, {0}.name AS account_name, a.balance_side, 9 AS lv", DbObject.AccountsTable.TransTblAlias("a"));
			sqlSb.Append(", SUM(s.debit) AS debit, SUM(s.credit) AS credit");

			sqlSb.Append(" FROM (");

			// 전월 잔액
			sqlSb.Append("SELECT d.account_code");
			sqlSb.Append(", d.dr_amt AS debit, d.cr_amt AS credit");
			sqlSb.Append(" FROM account_yearly_bs d");
			// Balances stored for the previous year form the first half of the union.
			sqlSb.AppendFormat(" WHERE d.yyyy = {0}", this.dtpDate.DateTime.Year - 1);
			sqlSb.AppendFormat(" AND d.ocode = {0}", this.cmbOffice.SelectedValue);

			sqlSb.Append(" UNION ALL ");

			// 당월 + 전월까지의 누적
			sqlSb.Append("SELECT d.account_code");
			sqlSb.Append(", SUM(d.dr_amt) AS debit, SUM(d.cr_amt) AS credit");
			sqlSb.Append(" FROM accountbook_m m");
			sqlSb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
			// Covers 1 January of the selected year through the selected date, e.g. a date of
			// 2024-05-17 gives '2024-01-01' to that date's text.
			sqlSb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", this.dtpDate.DateTime.ToString("yyyy-01-01"), this.dtpDate.DateText);
			sqlSb.AppendFormat(" AND m.ocode = {0}", this.cmbOffice.SelectedValue);
			// Lines whose debit and credit are both zero or null are left out of the sums.
			sqlSb.Append(" AND (IFNULL(d.dr_amt, 0) <> 0 OR IFNULL(d.cr_amt, 0) <> 0)");

			// 정산금 임시 저장된 데이타를 제외하고 조회
			if (except_midx != -1)
			{
				sqlSb.AppendFormat(" AND m.midx <> {0}", except_midx);
			}

			sqlSb.Append(" GROUP BY d.account_code");

			sqlSb.Append(") AS s");

			sqlSb.Append(" INNER JOIN accounts a ON s.account_code = a.code");
			//*이용하는 프로그램에 대해서는 accounts 테이블을 변경하지 않고 translate 테이블을 참조한다
			sqlSb.Append(DbObject.AccountsTable.TransTblJoin("accounts", "a"));
			
			sqlSb.Append(" INNER JOIN account_category c ON a.cate_code = c.code");
			// Each account can have one row from each half of the union; this grouping adds them
			// into a single row per account.
			sqlSb.Append(" GROUP BY a.cate_code, s.account_code, a.name, a.balance_side");
			sqlSb.Append(" ORDER BY a.cate_code, s.account_code");

			string sql = sqlSb.ToString();

			dt = GVar.Db.GetDataTable(sql, true);

			// 계정합계 추가
			AddCategorySum(dt);

			// 위계별로 괄호치기
			foreach (System.Data.DataRow row in dt.Rows)
			{
				// Names are fitted to a width of 18, then lv 1 rows get ◀▶ and lv 2 rows get ◁▷,
				// while account rows keep the plain name.
				string temp = DbObject.AccountsTable.GetFitAccountName(row["account_name"].ToString(), 18);

				sbyte lv = System.Convert.ToSByte(row["lv"]);

				if (lv == 1)
				{
					temp = string.Format("◀{0}▶", temp);
				}
				else if (lv == 2)
				{
					temp = string.Format("◁{0}▷", temp);
				}

				row["account_name"] = temp;
			}

			// The balance columns are added only after the category rows exist, so CalcBalance
			// fills them for category rows too.
			dt.Columns.Add("debit_balance", typeof(double));
			dt.Columns.Add("credit_balance", typeof(double));

			CalcBalance(dt);

			// 합계 로우 추가
			AddGrandTotal(dt);

			// Marks all added rows as unchanged before binding.
			dt.AcceptChanges();

			// 계정코드 순서로 정렬
			dt.DefaultView.Sort = "cate_code, account_code";

			this.dataGrid1.ItemsSource = dt;

			// An empty result shows a brief floating message; otherwise focus moves to the grid.
			if (dt.Rows.Count == 0)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
			}

			if (dt.Rows.Count > 0)
			{
				this.dataGrid1.View.Focus();
			}

			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		/// <summary>
		/// Loads all categories with lv above 0, adds debit and credit columns that default to 0,
		/// sums each account row into its category, rolls lv 2 sums into their parents, and appends
		/// a row for each category with a nonzero total.
		/// </summary>
		private void AddCategorySum(DataTable _dtTable)
		{
			string sql;
			sql = string.Format("SELECT a.code, {0}.name, a.lv, a.parent_code, a.balance_side FROM account_category a{1} WHERE a.lv > 0"
				, DbObject.AccountsTable.TransTblAlias("a")
				, DbObject.AccountsTable.TransTblJoin("account_category", "a"));
			System.Data.DataTable catetable = GVar.Db.GetDataTable(sql, true);

			// 합계 컬럼 추가
			string[] sumCols = new string[] { "debit", "credit" };

			for (int i = 0; i < sumCols.Length; i++)
			{
				DataColumn col = new DataColumn(sumCols[i], typeof(double));
				col.DefaultValue = 0;
				catetable.Columns.Add(col);
			}

			// The key on code lets Rows.Find look categories up by code.
			GVar.Db.CreateTablePrimaryKey(catetable, new string[] { "code" });

			foreach (DataRow row in _dtTable.Rows)
			{
				string cate_code = row["cate_code"].ToString();

				//해당되는 계정 카테고리 행찾기
				DataRow cateRow = catetable.Rows.Find(cate_code);
				// An account whose category is not loaded shows a message and returns before any
				// category row is appended, though earlier sums stay in the local table only.
				if (cateRow == null)
				{
					MessageBox.Show(Properties.Resources.Str06806);
					return;
				}

				//현재 소속된 행 카테고리 합계금액 변수에 더하기
				for (int i = 0; i < sumCols.Length; i++)
				{
					if (row[sumCols[i]] == DBNull.Value)
					{
						cateRow[sumCols[i]] = (double)cateRow[sumCols[i]];
					}
					else
					{
						cateRow[sumCols[i]] = (double)cateRow[sumCols[i]] + (double)row[sumCols[i]];
					}
				}
			}

			//상위계정 찾아가며 상위계정에 합산
			for (int i = 2; i > 1; i--)
			{
				// The loop body runs once, with i = 2, so only lv 2 categories are added into
				// their parent rows.
				DataRow[] rows = catetable.Select("lv = " + i.ToString());

				foreach (DataRow row in rows)
				{
					string parent_code = row["parent_code"].ToString();

					DataRow parentRow = catetable.Rows.Find(parent_code);
					if (parentRow == null)
					{
						MessageBox.Show(Properties.Resources.Str06807);
						return;
					}

					for (int j = 0; j < sumCols.Length; j++)
					{
						parentRow[sumCols[j]] = (double)parentRow[sumCols[j]] + (double)row[sumCols[j]];
					}
				}
			}

			// 모두 0값을 제외하고 _dtTable에 추가
			foreach (DataRow catRow in catetable.Rows)
			{
				// The flag becomes true as soon as debit or credit is nonzero, and only then is
				// the row appended.
				bool isZeroRow = false;

				for (int i = 0; i < sumCols.Length; i++)
				{
					if ((double)catRow[sumCols[i]] != 0)
					{
						isZeroRow = true;
						break;
					}
				}

				if (isZeroRow)
				{
					// Category rows leave account_code null and carry the category's own lv, so
					// they are kept out of the grand total and the ledger drill-down.
					DataRow newRow = _dtTable.NewRow();
					newRow["cate_code"] = catRow["code"];
					newRow["account_name"] = catRow["name"];
					newRow["balance_side"] = catRow["balance_side"];
					newRow["lv"] = catRow["lv"];
					newRow["debit"] = catRow["debit"];
					newRow["credit"] = catRow["credit"];
					_dtTable.Rows.Add(newRow);
				}
			}
		}

		/// <summary>
		/// A null amount counts as 0; balance_side 0 fills debit_balance, any other value fills
		/// credit_balance, e.g. debit 500 and credit 200 give a debit balance of 300 or a credit
		/// balance of -300.
		/// </summary>
		private void CalcBalance(DataTable _dtTable)
		{
			foreach (DataRow row in _dtTable.Rows)
			{
				double debit = row["debit"] == DBNull.Value ? 0 : (double)row["debit"];
				double credit = row["credit"] == DBNull.Value ? 0 : (double)row["credit"];

				if (System.Convert.ToSByte(row["balance_side"]) == 0)
				{
					row["debit_balance"] = debit - credit;
				}
				else
				{
					row["credit_balance"] = credit - debit;
				}
			}
		}

		/// <summary>
		/// Totals the four amount columns over lv 9 rows only, so category subtotals are not
		/// counted twice, then appends one total row.
		/// </summary>
		private void AddGrandTotal(DataTable _dtTable)
		{
			string[] sumCols = new string[] { "debit", "credit", "debit_balance", "credit_balance" };

			double[] totals = new double[sumCols.Length];
			for (int i = 0; i < totals.Length; i++)
			{
				// Sum returns DBNull when no row matches, which becomes 0 below.
				object temp = _dtTable.Compute(string.Format("Sum({0})", sumCols[i]), "lv = 9");
				if (temp != DBNull.Value)
				{
					totals[i] = (double)temp;
				}
				else
				{
					totals[i] = 0;
				}
			}

			DataRow row = _dtTable.NewRow();
			// The total row uses cate_code "999" and lv -1, which leaves it out of the lv 9
			// filters and of the drill-down.
			row["cate_code"] = "999";
			row["account_name"] = DbObject.AccountsTable.GetFitAccountName(Properties.Resources.Str01186, 18);
			row["balance_side"] = 0;
			row["lv"] = -1;

			for (int i = 0; i < totals.Length; i++)
			{
				row[sumCols[i]] = totals[i];
			}

			_dtTable.Rows.Add(row);
		}

		/// <summary>
		/// Prints only when the user holds print authority, in landscape, with the window title and
		/// the office name as headers.
		/// </summary>
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// 출력권한 확인
			if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false) == false)
			{
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);

				return;
			}

			MjDataGridPrintContent printContent = new MjDataGridPrintContent();

			printContent.Header.Title = this.Title;
			// Keeps the text two characters after the first ']', e.g. "[10] Seoul" gives "Seoul";
			// with no ']' it drops the first character.
			printContent.Header.LeftText = this.cmbOffice.Text.Substring(this.cmbOffice.Text.IndexOf("]") + 2); // 부서 이름

			printContent.IsLandscape = true;

			this.dataGrid1.PrintDialog(printContent, false);
		}

		/// <summary>
		/// 엑셀 버튼 클릭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(this.dataGrid1);
		}

		/// <summary>
		/// 닫기 버튼 클릭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		#endregion

		#region ==================== 컨트롤들 이벤트

		/// <summary>
		/// 부서 선택 변경 시
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Skips events where nothing was removed or nothing was added, such as the first
			// selection while the combo is filled.
			if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
			{
				return;
			}

			// Queries only when the added item's value matches the combo's current SelectedValue.
			if ((int)(e.AddedItems[0] as System.Data.DataRowView)[this.cmbOffice.SelectedValuePath] != (int)this.cmbOffice.SelectedValue)
			{
				return;
			}

			J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
		}

		/// <summary>
		/// 그리드 더블 클릭 이벤트 핸들러
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			// Only a left-button double-click opens the ledger.
			if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
			{
				return;
			}

			this.ShowAcntCustLedger();
		}

		/// <summary>
		/// Returns null when the focused handle is int.MinValue; otherwise it returns the row as a
		/// DataRowView, or null if the row is not one.
		/// </summary>
		private System.Data.DataRowView GetFocusedRowView(MjDataGrid dataGrid)
		{
			int handle = dataGrid.View.FocusedRowHandle;

			if (handle == int.MinValue)
			{
				return null;
			}

			System.Data.DataRowView rowView = dataGrid.GetRow(handle) as System.Data.DataRowView;

			return rowView;
		}

		/// <summary>
		/// 거래처 계정별 원장 조회 보이기
		/// </summary>
		private void ShowAcntCustLedger()
		{
			DataRowView rowView = this.GetFocusedRowView(dataGrid1);
			if (rowView == null)
			{
				return;
			}

			// 최하위 계정 행이 아니면
			if (System.Convert.ToInt64(rowView["lv"]) != 9)
			{
				return;
			}

			AcntCustomerLedgerUC.Params actUCParams = new AcntCustomerLedgerUC.Params();

			// The ledger gets the same office and the same range, from 1 January of the selected
			// year to the selected date.
			actUCParams.OfficeCode = (int)this.cmbOffice.SelectedValue;
			actUCParams.DateFrom = new DateTime(this.dtpDate.DateTime.Year, 1, 1);
			actUCParams.DateTo = this.dtpDate.DateTime;
			actUCParams.AccountCode = rowView["account_code"].ToString();
			actUCParams.AccountName = rowView["account_name"].ToString().Replace(" ", string.Empty); // 공백 제거하고, 이미 폼에서 표시해주기 때문.

			AcntCustomerLedgerUC actUC = new AcntCustomerLedgerUC(actUCParams);
			// 띄우려는 폼을 등록하고, 해당 폼이 이미 실행되어 있으면 리턴된 객체를 통해 검색조건을 갱신
			AcntCustomerLedgerUC uc = ((MainWindow)App.Current.MainWindow).MdiChildShow(actUC) as AcntCustomerLedgerUC;

			// MdiChildShow returns the screen shown; null stops here, and a different instance is
			// an already open screen whose conditions must be refreshed.
			if (uc == null)
			{
				return;
			}
			if (uc != actUC)
			{
				uc.ConditionRefresh(actUCParams);
			}
		}

		/// <summary>
		/// 계정 원장 조회 보이기
		/// </summary>
		private void ShowAcntLedger()
		{
			// Works like ShowAcntCustLedger but opens the account ledger, with no account name in
			// its parameters.
			DataRowView rowView = this.GetFocusedRowView(dataGrid1);
			if (rowView == null)
			{
				return;
			}

			// 최하위 계정 행이 아니면
			if (System.Convert.ToInt64(rowView["lv"]) != 9)
			{
				return;
			}

			AcntAccountLedgerUC.Params actUCParams = new AcntAccountLedgerUC.Params();
			actUCParams.OfficeCode = (int)this.cmbOffice.SelectedValue;
			actUCParams.DateFrom = new DateTime(this.dtpDate.DateTime.Year, 1, 1);
			actUCParams.DateTo = this.dtpDate.DateTime;
			actUCParams.AccountCode = rowView["account_code"].ToString();

			AcntAccountLedgerUC actUC = new AcntAccountLedgerUC(actUCParams);

			//띄우려는 폼을 등록하고, 해당 폼이 이미 실행되어 있으면 리턴된 객체를 통해 검색조건을 갱신
			AcntAccountLedgerUC uc = ((MainWindow)App.Current.MainWindow).MdiChildShow(actUC) as AcntAccountLedgerUC;

			if (uc == null)
			{
				return;
			}
			if (uc != actUC)
			{
				uc.ConditionRefresh(actUCParams);
			}
		}

		#endregion ==================== 컨트롤들 이벤트
	}
}
