/*
 * Shows a per-customer ledger for one office in two tabs. The first tab sums each customer code's
 * debit and credit for a chosen account over a period, adds a carried-forward amount and a
 * balance, and merges everything into one DataTable keyed on ac_ccode. The second tab lists one
 * customer's slip lines in posting order, with an opening row and a running balance. Every query
 * is SQL text built from the current tab's filter controls and run through GVar.Db. m_balanceSide
 * is set at the start of each refresh, and the carry-forward and balance steps that follow read it
 * to choose debit-minus-credit or credit-minus-debit. Double-clicking a first-tab row fills the
 * second tab's filters and queries it; double-clicking a second-tab slip line opens that slip.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MjLib;
using J3Main.Properties;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;
using MjWpfForms;
using MjWpfControls;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

namespace J3Main
{
	/// <summary>
	/// AcntCustomerLedgerUC.xaml에 대한 상호 작용 논리
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class AcntCustomerLedgerUC : MdiChildCommon
	{
		/// <summary>
		/// Startup conditions from the parameterized constructor. When set, InitControls applies
		/// them to the first tab and Window_ContentRendered runs the first-tab query at once.
		/// </summary>
		private AcntCustomerLedgerUC.Params m_initParm = null;
		/// <summary>
		/// Per-user form settings keyed by this class name. They are passed to LoadedCommon and
		/// ClosingCommon, and their id selects the grid settings below.
		/// </summary>
		private IConfigManager m_cfgForm;
		/// <summary>
		/// Per-user grid settings applied to both grids by InitSpread.
		/// </summary>
		private IConfigManager m_cfgGrid;
		/// <summary>
		/// Debit or credit side for the balance arithmetic. RefreshSheet1 and RefreshSheet2
		/// overwrite it before calling the AddBeginningBalance and CalcBalance methods, which read
		/// it, so those methods rely on the refresh that set it.
		/// </summary>
		private AccountDrCrType m_balanceSide;
		
		/// <summary>
		/// Conditions a caller can hand in. OfficeCode 0 means the login user's office; both dates
		/// default to today and the account code and name to empty strings.
		/// </summary>
		public class Params
		{
			public int OfficeCode;
			public DateTime DateFrom, DateTo;
			public string AccountCode, AccountName;

			public Params()
			{
				this.DateFrom = DateTime.Today;
				this.DateTo = DateTime.Today;

				this.AccountCode = string.Empty;
				this.AccountName = string.Empty;
			}
		}
		
		/// <summary>
		/// Chains to the default constructor so components and configs exist before the conditions
		/// are stored for Window_Loaded.
		/// </summary>
		public AcntCustomerLedgerUC(Params _pa) : this()
		{
			this.m_initParm = _pa;
		}

		/// <summary>
		/// 외부에서 호출하여 조건설정변경 및 조회
		/// </summary>
		public void ConditionRefresh(Params _pa)
		{
			// RefreshSheet1 always fills dataGrid1, so the first tab is selected to show that
			// result.
			tabMain.SelectedIndex = 0;
			SetConditions(_pa);
			RefreshSheet1();
		}

		/// <summary>
		/// Sets only the first-tab controls. The customer box is cleared so the next first-tab
		/// query is not limited to one customer.
		/// </summary>
		public void SetConditions(Params _pa)
		{
			if (_pa.OfficeCode == 0)
			{
				cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
			}
			else
			{
				cmbOffice.SelectedValue = _pa.OfficeCode;
			}

			termDate1.SelectedDate1 = _pa.DateFrom;
			termDate1.SelectedDate2 = _pa.DateTo;
			fbAcnt1.SetTextCode(_pa.AccountCode, _pa.AccountName);
			fbAcntCustomer1.ClearTextAndCode();
		}

		public AcntCustomerLedgerUC()
		{
			InitializeComponent();

			// Both configs are loaded in the constructor because InitControls and InitSpread read
			// them during Window_Loaded.
			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());		// Form GridName knd: GMod.GetUserConfig 으로 셋업함, 'm_cfgForm = '을 확인해 보세요~
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If setup fails, the child window closes instead of staying half built.
			if (InitControls() == false)
			{
				this.Close();
				return;
			}
		}

		/// <summary>
		/// Loads saved settings, fills the office, tax and category combos, gives each customer
		/// find box the office, prepares both grids and sets the starting periods. It returns false
		/// only when LoadedCommon fails.
		/// </summary>
		private bool InitControls()
		{
			// 폼 및 그리드 설정 불러오기
			if (LoadedCommon(this.m_cfgForm) == false) { return false; }

			// Office to preselect. With no start parameters, or an OfficeCode of 0, it falls back
			// to the login user's office.
			int actOcode = this.m_initParm == null || this.m_initParm.OfficeCode == 0 ? GVar.LoginUser.OfficeCode : this.m_initParm.OfficeCode;

			FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, actOcode);
			FillComboBoxUtil.Fill(this.cmbTaxclassification1, GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);
			FillComboBoxUtil.Fill(this.cmbTaxclassification2, GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);

			// The tax classification filter panels are visible only for these three database users
			// and collapsed for all others; the combos are filled either way.
			if (GVar.Db.DbUser == "customer_db1" ||
				GVar.Db.DbUser == "customer_db2" ||
				GVar.Db.DbUser == "customer_db3")
			{
				this.sp_taxclassification1.Visibility = Visibility.Visible;
				this.sp_taxclassification2.Visibility = Visibility.Visible;
			}
			else
			{
				this.sp_taxclassification1.Visibility = Visibility.Collapsed;
				this.sp_taxclassification2.Visibility = Visibility.Collapsed;
			}

			// Non-admin users stay on the office preselected above.
			if (GVar.LoginUser.IsAdmin == false) { this.cmbOffice.IsEnabled = false; }

			// Each customer find box gets its own Params object carrying the preselected office,
			// which cmbOffice_SelectionChanged later updates.
			AcntCustomersFindWindow.Params parm = new AcntCustomersFindWindow.Params("");
			parm.Ocode = (int)cmbOffice.SelectedValue;
			fbAcntCustomer1.Parms = parm;

			parm = new AcntCustomersFindWindow.Params("");
			parm.Ocode = (int)cmbOffice.SelectedValue;
			fbAcntCustomer2.Parms = parm;
			
			InitSpread(this.dataGrid1);
			InitSpread(this.dataGrid2);

			// With start parameters, the first tab takes their dates and account and only the
			// second tab defaults to this month; otherwise both tabs default to this month.
			if (m_initParm != null)
			{
				SetConditions(m_initParm);
				this.termDate2.ThisMonth();
			}
			else
			{
				termDate1.ThisMonth();
				termDate2.ThisMonth();
			}
			// Category combos start with an ALL item. The queries add a category filter only when
			// SelectedIndex is above 0, that is, when a real category is chosen.
			FillComboBoxUtil.Fill(this.cmbCustomerCategory_1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), FillComboBoxUtil.TopItemType.ALL);
			FillComboBoxUtil.Fill(this.cmbCustomerCategory2_1, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), FillComboBoxUtil.TopItemType.ALL);
			FillComboBoxUtil.Fill(this.cmbCustomerCategory3_1, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), FillComboBoxUtil.TopItemType.ALL);
			FillComboBoxUtil.Fill(this.cmbCustomerCategory_2, CustomerCategoryTable.GetFillComboBoxData("customer_category"), FillComboBoxUtil.TopItemType.ALL);
			FillComboBoxUtil.Fill(this.cmbCustomerCategory2_2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), FillComboBoxUtil.TopItemType.ALL);
			FillComboBoxUtil.Fill(this.cmbCustomerCategory3_2, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), FillComboBoxUtil.TopItemType.ALL);

			return true;
		}

		/// <summary>
		/// Both grids get number formatting on the amount columns using the configured decimal
		/// count. Only dataGrid1 also formats bb_amt, renames the user_define columns and gets
		/// total summaries.
		/// </summary>
		private void InitSpread(MjDataGrid _grid)
		{
			_grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

			_grid.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum, false);
			_grid.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum, false);
			_grid.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum, false);

			if (_grid == this.dataGrid1)
			{
				_grid.SetColumnTypeNumber("bb_amt", GVar.ConfigDB.OptAmtDecNum, false);
				for (int i = 1; i <= 8; i++)
				{
					// Headers come from configuration entries with suffixes 1 to 8. An empty entry
					// leaves that column's existing header unchanged.
					string columnHeaderText = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i.ToString(), string.Empty);
					if (string.Empty != columnHeaderText)
					{
						this.dataGrid1.Columns["user_define" + i.ToString()].Header = columnHeaderText;
					}
				}

				_grid.AddTotalSummary("bb_amt", GVar.ConfigDB.OptAmtDecNum);
				_grid.AddTotalSummary("dr_amt", GVar.ConfigDB.OptAmtDecNum);
				_grid.AddTotalSummary("cr_amt", GVar.ConfigDB.OptAmtDecNum);
				_grid.AddTotalSummary("balance", GVar.ConfigDB.OptAmtDecNum);
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Authorization is checked once the window has rendered. Without view rights the
			// window closes before any start query runs.
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
			{
				Close();
				return;
			}
			
			// The window was opened with start parameters, so the first tab is queried
			// immediately.
			if (m_initParm != null)
			{
				RefreshSheet1();
			}
		}

		private void Window_Closing(object sender, ItemCancelEventArgs e)
		{
			// Saves form settings and both grid layouts while the window closes.
			ClosingCommon(this.m_cfgForm);
			this.dataGrid1.MjSaveLayout();
			this.dataGrid2.MjSaveLayout();
		}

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
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
				case Key.System:
					if (e.SystemKey == Key.I
						&& e.KeyboardDevice.Modifiers == ModifierKeys.Alt)
					{
						this.FindOrigCCode();
						e.Handled = true;
					}
					break;
				default:
					break;
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			// Query refreshes whichever tab is currently shown.
			if (this.tabMain.SelectedIndex == 0)
			{
				RefreshSheet1();
			}
			else
			{
				RefreshSheet2();
			}
		}

		/// <summary>
		/// Fills the first tab in a fixed order: period sums per customer code, then the primary
		/// key and empty bb_amt and balance columns, then carried-forward amounts, then balances.
		/// AddBeginningBalance1 needs the key and columns, and CalcBalance1 needs bb_amt already
		/// filled.
		/// </summary>
		private void RefreshSheet1()
		{
			DataTable dtTable = null;
			MjDataGrid dataGrid = this.dataGrid1;
			MjDateTerm termDate = this.termDate1;
			FindBox fbCustomer = this.fbAcntCustomer1;	// 거래처 (미사용)
			FindBox fbAccount = this.fbAcnt1;

			// The first tab requires an account. With none chosen, it shows a message, focuses the
			// account box and stops.
			if (fbAccount.Code == string.Empty)
			{
				MsgBox.ShowInformation(Properties.Resources.Str06864, string.Empty);
				fbAccount.Focus();
				return;
			}

			// Periods longer than one year are refused with a message.
			if (termDate.IsMoreThenOneYear())
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR, string.Empty);
				return;
			}

			// The balance side comes from the chosen account's debit/credit side. The Debit
			// fallback applies only when the account code is empty.
			if (fbAccount.Code != string.Empty)
			{
				// 계정과목에 대한 차대구분을 가져와 잔액 계산에 사용함
				this.m_balanceSide = AccountsTable.GetBalanceSide(GVar.Db, fbAccount.Code);
			}
			else
			{
				// 계정과목에 대한 차대구분을 Debit으로 변경
				this.m_balanceSide = AccountDrCrType.Debit;
			}

			this.Cursor = Cursors.Wait;

			// 합계 테이블 조회(당기)
			dtTable = GetSumTable(termDate.SelectedDate1, termDate.SelectedDate2);

			// 테이블의 기본키 설정 (숫자는 공용계정, 문자는 거래처계정)
			GVar.Db.CreateTablePrimaryKey(dtTable, new string[] { "ac_ccode" });

			// 합계 테이블에 전기이월, 잔액 컬럼 추가
			dtTable.Columns.Add("bb_amt", typeof(double));
			dtTable.Columns.Add("balance", typeof(double));

			// 전기이월 계산
			AddBeginningBalance1(dtTable);

			// 잔액 계산
			CalcBalance1(dtTable);

			// AcceptChanges marks the merged and appended rows unchanged. Sorting the view on
			// ac_ccode orders rows by code, so rows appended by AddBeginningBalance1 do not all
			// sit at the end.
			dtTable.AcceptChanges();
			dtTable.DefaultView.Sort = "ac_ccode";
			dataGrid.ItemsSource = dtTable;

			// An empty result still binds the grid, then shows a floating message.
			if (dtTable.Rows.Count == 0)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}

			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Converts any value to text and doubles each single quote so the value can sit inside a
		/// quoted SQL literal, e.g. ab'c becomes ab''c. A null value becomes an empty string.
		/// </summary>
		private static string SqlText(object _value)
		{
			return Convert.ToString(_value).Replace("'", "''");
		}

		/// <summary>
		/// Returns one row per customer code with summed dr_amt and cr_amt for dealdates from
		/// _fromDate to _toDate inclusive in the selected office, plus name and customer detail
		/// columns. Filters are read from the first tab's controls, so AddBeginningBalance1 can
		/// reuse this for an earlier range with the same filters.
		/// </summary>
		private DataTable GetSumTable(DateTime _fromDate, DateTime _toDate)
		{
			FindBox fbCustomer = this.fbAcntCustomer1;
			FindBox fbAccount = this.fbAcnt1;

			StringBuilder sbQuery = new StringBuilder();
			sbQuery.Append("SELECT d.ac_ccode, c.co_name, c.comp_sn, c.ps_name");
			sbQuery.Append(", c2.opendate, c2.user_define1, c2.user_define2, c2.user_define3, c2.user_define4, c2.user_define5, c2.user_define6, c2.user_define7, c2.user_define8"); // 8개 detail 추가 , CH_ADD
			sbQuery.Append(", SUM(d.dr_amt) AS dr_amt, SUM(d.cr_amt) AS cr_amt");
			sbQuery.Append(" FROM accountbook_m m");
			sbQuery.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
			sbQuery.Append(" INNER JOIN account_cust c ON d.ac_ccode = c.code");
			sbQuery.Append(" LEFT JOIN customers c2 ON d.ac_ccode = c2.code1");
			// Dates are written as yyyy-MM-dd text, and BETWEEN includes both end dates.
			sbQuery.AppendFormat(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _fromDate, _toDate);
			sbQuery.AppendFormat(" AND m.ocode = {0}", this.cmbOffice.SelectedValue);

			if (fbCustomer.Code != string.Empty)
			{
				sbQuery.AppendFormat(" AND d.ac_ccode = '{0}'", SqlText(fbCustomer.Code));
			}

			if (fbAccount.Code != string.Empty)
			{
				sbQuery.AppendFormat(" AND d.account_code = '{0}'", SqlText(fbAccount.Code));
			}

			if (this.cmbTaxclassification1.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND d.taxclassification = '{0}'", SqlText(this.cmbTaxclassification1.SelectedValue));
			}
						
			if (this.cmbCustomerCategory_1.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate_code = {0}", this.cmbCustomerCategory_1.SelectedValue);
			}			
			
			if (this.cmbCustomerCategory2_1.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate2_code = {0}", this.cmbCustomerCategory2_1.SelectedValue);
			}			
			
			if (this.cmbCustomerCategory3_1.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate3_code = {0}", this.cmbCustomerCategory3_1.SelectedValue);
			}
			
			sbQuery.Append(" GROUP BY d.ac_ccode, c.co_name, c.comp_sn, c.ps_name");
			sbQuery.Append(", c2.opendate, c2.user_define1, c2.user_define2, c2.user_define3, c2.user_define4, c2.user_define5, c2.user_define6, c2.user_define7, c2.user_define8"); // 8개 detail 추가 , CH_ADD
			// HAVING drops customer groups whose debit and credit sums are both null.
			sbQuery.Append(" HAVING SUM(d.dr_amt) IS NOT NULL OR SUM(d.cr_amt) IS NOT NULL");

			// With an empty customer box, UNION ALL appends one row for lines without a customer
			// code, with code '' and the '(미지정)' name. Its columns must match the first SELECT in
			// number and order. Because it has aggregates and no GROUP BY, it returns exactly one
			// row even when no such lines exist; the sums are then null. Category filters are not
			// added to this part.
			if (fbCustomer.Text == string.Empty)
			{// (미지정) 거래처에 대한 UNION
				sbQuery.Append(" UNION ALL ");
				sbQuery.Append("SELECT '', '(미지정)', '', ''");
				sbQuery.Append(", '', '', '', '', '', '', '', '', ''");	// 8개 detail 추가 , CH_ADD
				sbQuery.Append(", SUM(d.dr_amt) AS dr_amt, SUM(d.cr_amt) AS cr_amt");
				sbQuery.Append(" FROM accountbook_m m");
				sbQuery.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
				sbQuery.AppendFormat(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _fromDate, _toDate);
				sbQuery.AppendFormat(" AND m.ocode = {0}", this.cmbOffice.SelectedValue);
				sbQuery.Append(" AND d.ac_ccode IS NULL");

				if (fbAccount.Code != string.Empty)
				{
					sbQuery.AppendFormat(" AND d.account_code = '{0}'", SqlText(fbAccount.Code));
				}

				if (this.cmbTaxclassification1.SelectedIndex > 0)
				{
					sbQuery.AppendFormat(" AND d.taxclassification = '{0}'", SqlText(this.cmbTaxclassification1.SelectedValue));
				}
			}

			string sSQL = sbQuery.ToString();

			return GVar.Db.GetDataTable(sSQL);
		}

		// 사용자가 조회한 '기간시작'을 기준으로 전기 이월을 삽입함
		// accountyearly_cust 에 대한 SUM을 먼저 조회한 후, 1월1일 ~ 기간시작.AddDays(-1)의 SUM을 조회하여 삽입함
		// 사용자는 조회 계정과목을 '전체' 또는 계정과목(공용/거래처)을 선택할 수 있으므로, 계정과목별로 다시 전기이월하는 sql 조건절에 포함함
		private void AddBeginningBalance1(DataTable _dtTableMain)
		{
			// Customer and account filters come from the first tab, the same ones GetSumTable
			// reads, so both parts of the carried-forward amount cover the same codes.
			MjDataGrid dataGrid = this.dataGrid1;
			MjDateTerm termDate = this.termDate1;
			FindBox fbCustomer = this.fbAcntCustomer1;
			FindBox fbAccount = this.fbAcnt1;

			// For a period starting in year Y, the carried-forward amount is the stored amount for
			// year Y-1 plus the signed movement from 1 January of Y to the day before the start.
			DateTime dtSelectedFromDate = termDate.SelectedDate1;

			// accountyearly_cust 에 대한 SUM
			#region
			StringBuilder sbQuery = new StringBuilder();
			sbQuery.Append("SELECT b.ac_ccode, c.co_name, c.comp_sn, c.ps_name");
			sbQuery.Append(", c2.opendate, c2.user_define1, c2.user_define2, c2.user_define3, c2.user_define4, c2.user_define5, c2.user_define6, c2.user_define7, c2.user_define8"); // 8개 detail 추가 , CH_ADD
			sbQuery.Append(", SUM(b.amt) AS sum_amt");
			sbQuery.Append(" FROM account_yearly_cust b");
			sbQuery.Append(" INNER JOIN account_cust c ON b.ac_ccode = c.code");
			sbQuery.Append(" LEFT JOIN customers c2 ON b.ac_ccode = c2.code1");
			sbQuery.AppendFormat(" WHERE b.yyyy = {0}", dtSelectedFromDate.Year - 1);
			sbQuery.AppendFormat(" AND b.ocode = {0}", this.cmbOffice.SelectedValue);

			// With no customer chosen, the query is limited instead to customer codes whose own
			// ocode matches the selected office.
			if (fbCustomer.Code != string.Empty)
			{
				sbQuery.AppendFormat(" AND b.ac_ccode = '{0}'", SqlText(fbCustomer.Code));
			}
			else
			{
				sbQuery.AppendFormat(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);
			}

			if (fbAccount.Code != string.Empty)
			{
				sbQuery.AppendFormat(" AND b.account_code = '{0}'", SqlText(fbAccount.Code));
			}

			if (this.cmbCustomerCategory_1.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate_code = {0}", this.cmbCustomerCategory_1.SelectedValue);
			}

			if (this.cmbCustomerCategory2_1.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate2_code = {0}", this.cmbCustomerCategory2_1.SelectedValue);
			}

			if (this.cmbCustomerCategory3_1.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate3_code = {0}", this.cmbCustomerCategory3_1.SelectedValue);
			}

			sbQuery.Append(" GROUP BY b.ac_ccode, c.co_name, c.comp_sn, c.ps_name");
			sbQuery.Append(", c2.opendate, c2.user_define1, c2.user_define2, c2.user_define3, c2.user_define4, c2.user_define5, c2.user_define6, c2.user_define7, c2.user_define8"); // 8개 detail 추가 , CH_ADD

			string sSQL = sbQuery.ToString();

			DataTable dtTable = GVar.Db.GetDataTable(sSQL);

			// Each prior-year row either becomes a new row with only bb_amt set and empty debit
			// and credit, or is added to the bb_amt of the row found by code.
			if (dtTable != null)
			{
				foreach (DataRow rowSrc in dtTable.Rows)
				{
					// Rows.Find uses the ac_ccode primary key set in RefreshSheet1;
					// DataRowCollection.Find throws if the table has no primary key.
					DataRow row = _dtTableMain.Rows.Find(rowSrc["ac_ccode"]);

					if (row == null)
					{
						DataRow mewRow = _dtTableMain.NewRow();
						
						mewRow["ac_ccode"] = rowSrc["ac_ccode"];
						mewRow["co_name"] = rowSrc["co_name"];
						mewRow["comp_sn"] = rowSrc["comp_sn"];
						mewRow["ps_name"] = rowSrc["ps_name"];
						
						mewRow["bb_amt"] = rowSrc["sum_amt"];
						mewRow["dr_amt"] = DBNull.Value;
						mewRow["cr_amt"] = DBNull.Value;

						if (rowSrc["opendate"] != DBNull.Value)
						{
							mewRow["opendate"] = ((DateTime)rowSrc["opendate"]).ToShortDateString();
						}
						mewRow["user_define1"] = rowSrc["user_define1"];
						mewRow["user_define2"] = rowSrc["user_define2"];
						mewRow["user_define3"] = rowSrc["user_define3"];
						mewRow["user_define4"] = rowSrc["user_define4"];
						mewRow["user_define5"] = rowSrc["user_define5"];
						mewRow["user_define6"] = rowSrc["user_define6"];
						mewRow["user_define7"] = rowSrc["user_define7"];
						mewRow["user_define8"] = rowSrc["user_define8"];
						

						_dtTableMain.Rows.Add(mewRow);
					}
					else
					{
						// bb_amt is DBNull in rows from the period sums because the column was
						// just added, so the first addition takes sum_amt as it is and any later
						// one adds to it.
						row["bb_amt"] = row["bb_amt"] == DBNull.Value ? rowSrc["sum_amt"] : (double)row["bb_amt"] + (double)rowSrc["sum_amt"];
					}
				}

				dtTable.Dispose();
			}
			#endregion

			// When the period starts on 1 January, there is no earlier movement in that year, so
			// only the stored prior-year amount is used.
			if (dtSelectedFromDate.DayOfYear > 1)
			{
				// 동일 계정과목의 '1월1일 ~ 시작날짜.AddDays(-1)' SUM
				#region
				dtTable = GetSumTable(new DateTime(dtSelectedFromDate.Year, 1, 1), dtSelectedFromDate.AddDays(-1));

				if (dtTable != null)
				{
					foreach (DataRow rowSrc in dtTable.Rows)
					{
						double sum_amt;
						double dr_amt, cr_amt;
						// The movement is signed by the balance side. For example, dr 500 and cr
						// 200 add 300 on the Debit side and -300 on the Credit side.
						dr_amt = rowSrc["dr_amt"] == DBNull.Value ? 0 : (double)rowSrc["dr_amt"];
						cr_amt = rowSrc["cr_amt"] == DBNull.Value ? 0 : (double)rowSrc["cr_amt"];
						if (m_balanceSide == AccountDrCrType.Debit)
						{
							sum_amt = dr_amt - cr_amt;
						}
						else
						{
							sum_amt = cr_amt - dr_amt;
						}

						DataRow row = _dtTableMain.Rows.Find(rowSrc["ac_ccode"]);

						if (row == null)
						{
							DataRow mewRow = _dtTableMain.NewRow();

							mewRow["ac_ccode"] = rowSrc["ac_ccode"];
							mewRow["co_name"] = rowSrc["co_name"];
							mewRow["comp_sn"] = rowSrc["comp_sn"];
							mewRow["ps_name"] = rowSrc["ps_name"];

							mewRow["bb_amt"] = sum_amt;
							mewRow["dr_amt"] = DBNull.Value;
							mewRow["cr_amt"] = DBNull.Value;

							mewRow["opendate"] = rowSrc["opendate"];
							mewRow["user_define1"] = rowSrc["user_define1"];
							mewRow["user_define2"] = rowSrc["user_define2"];
							mewRow["user_define3"] = rowSrc["user_define3"];
							mewRow["user_define4"] = rowSrc["user_define4"];
							mewRow["user_define5"] = rowSrc["user_define5"];
							mewRow["user_define6"] = rowSrc["user_define6"];
							mewRow["user_define7"] = rowSrc["user_define7"];
							mewRow["user_define8"] = rowSrc["user_define8"];

							_dtTableMain.Rows.Add(mewRow);
						}
						else
						{
							// Same first-value-or-add rule as for the prior-year amounts.
							row["bb_amt"] = row["bb_amt"] == DBNull.Value ? sum_amt : (double)row["bb_amt"] + sum_amt;
						}
					}

					dtTable.Dispose();
				}
				#endregion
			}
		}

		/// <summary>
		/// Each row's balance is carried-forward plus period movement on the account's side, with
		/// DBNull read as 0. For example, bb 1000, dr 300 and cr 100 give 1200 for Debit and 800
		/// for Credit.
		/// </summary>
		private void CalcBalance1(DataTable _dtTable)
		{
			double dBBAmt, dDrAmt, dCrAmt;

			if (m_balanceSide == AccountDrCrType.Debit)
			{
				foreach (DataRow row in _dtTable.Rows)
				{
					dBBAmt = row["bb_amt"] == DBNull.Value ? 0 : (double)row["bb_amt"];
					dDrAmt = row["dr_amt"] == DBNull.Value ? 0 : (double)row["dr_amt"];
					dCrAmt = row["cr_amt"] == DBNull.Value ? 0 : (double)row["cr_amt"];

					// 차변잔액
					row["balance"] = dBBAmt + dDrAmt - dCrAmt;
				}
			}
			else
			{
				foreach (DataRow row in _dtTable.Rows)
				{
					dBBAmt = row["bb_amt"] == DBNull.Value ? 0 : (double)row["bb_amt"];
					dDrAmt = row["dr_amt"] == DBNull.Value ? 0 : (double)row["dr_amt"];
					dCrAmt = row["cr_amt"] == DBNull.Value ? 0 : (double)row["cr_amt"];

					// 대변잔액
					row["balance"] = dBBAmt + dCrAmt - dDrAmt;
				}
			}
		}



		// 거래처별 원장2
		private void RefreshSheet2()
		{
			// Fills the second tab in a fixed order: slip lines, opening row at the top, running
			// balance, then AccountBookMstTable.AddMonthlyAccount on the finished table. The
			// opening row must exist before CalcBalance2 so the running total starts from it.
			DataTable dtTable;
			MjDataGrid dataGrid = this.dataGrid2;
			MjDateTerm termDate = this.termDate2;
			FindBox fbCustomer = this.fbAcntCustomer2;
			FindBox fbAccount = this.fbAcnt2;

			// The customer box passes this check if it has a code or only text. Text without a
			// code leads to the no-customer filter in the WHERE clause below when that text equals
			// resource Str03961.
			if (fbCustomer.Code == string.Empty && fbCustomer.Text == string.Empty)
			{
				MsgBox.ShowInformation(Properties.Resources.Str06870, string.Empty);
				fbCustomer.Focus();
				return;
			}

			if (termDate.IsMoreThenOneYear())
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR, string.Empty);
				return;
			}

			// 계정과목
			if (fbAccount.Code != string.Empty)
			{
				// 계정과목에 대한 차대구분을 가져와 잔액 계산에 사용함
				this.m_balanceSide = AccountsTable.GetBalanceSide(GVar.Db, fbAccount.Code);
			}
			else
			{
				// 전표에 등록된 거래처를 대변,차변으로 계산하여 '차변잔액' 또는 '대변잔액' 을 가져옴
				this.m_balanceSide = AccountBookMstTable.GetCustomerBalanceSide(GVar.Db, fbCustomer.Code);
			}

			this.Cursor = Cursors.Wait;

			StringBuilder sbQuery = new StringBuilder();
			sbQuery.Append("SELECT m.midx, m.dealdate");
			sbQuery.Append(", d.seq, d.brief_cont, d.dr_amt, d.cr_amt");
			// The account name comes through AccountsTable's translation alias and join helpers.
			// The slip type name comes from GMod's translated code_dictionary table, category 20.
			sbQuery.Append(", d.account_code, " + AccountsTable.TransTblAlias("a") + ".name AS account_name");
			sbQuery.Append(", c20.name AS slip_type_name");
			sbQuery.Append(", e.name AS charge_name");
			sbQuery.Append(" FROM accountbook_m m");
			sbQuery.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
			sbQuery.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c20 ON (d.slip_type=c20.code AND c20.cate_code=20" + GMod.GetTransWhr("c20") + ")");
			sbQuery.Append(" INNER JOIN " + "accounts" + " a ON d.account_code = a.code");
			sbQuery.Append(AccountsTable.TransTblJoin("accounts", "a"));
			// These INNER JOINs leave out slip lines whose slip type, account or charge employee
			// has no match.
			sbQuery.Append(" INNER JOIN employees e ON d.charge_code=e.code");
			// The customers join is used only by the category filters below.
			sbQuery.Append(" LEFT JOIN customers c2 ON d.ac_ccode = c2.code1"); // 8개 detail 추가 , CH_ADD
			// Dates are taken from the date-term control's text, not formatted from SelectedDate
			// values.
			sbQuery.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
			sbQuery.AppendFormat(" AND m.ocode = {0}", this.cmbOffice.SelectedValue);

			// An empty code with this resource text selects lines with no customer code; any other
			// case filters on the code in the box.
			if (fbCustomer.Code == string.Empty && fbCustomer.Text == J3Main.Properties.Resources.Str03961)
			{
				sbQuery.Append(" AND d.ac_ccode IS NULL");
			}
			else
			{
				sbQuery.AppendFormat(" AND d.ac_ccode = '{0}'", SqlText(fbCustomer.Code));
			}

			if (fbAccount.Code != string.Empty)
			{
				sbQuery.AppendFormat(" AND d.account_code = '{0}'", SqlText(fbAccount.Code));
			}
			else
			{
				// 잡손실/이월이익잉여금/결손금은 계정과목이 전체일 경우 빼고서 조회함
				sbQuery.Append(" AND a.sum_code NOT IN ('10100', '13500', '25500')");
			}

			if (this.cmbTaxclassification2.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND d.taxclassification = '{0}'", SqlText(this.cmbTaxclassification2.SelectedValue));
			}

			if (this.cmbCustomerCategory_2.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate_code = {0}", this.cmbCustomerCategory_2.SelectedValue);
			}			
			
			if (this.cmbCustomerCategory2_2.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate2_code = {0}", this.cmbCustomerCategory2_2.SelectedValue);
			}			
			
			if (this.cmbCustomerCategory3_2.SelectedIndex > 0)
			{
				sbQuery.AppendFormat(" AND c2.cust_cate3_code = {0}", this.cmbCustomerCategory3_2.SelectedValue);
			}
			
			// Rows are ordered by date, slip and line so the running balance in CalcBalance2
			// follows posting order.
			sbQuery.Append(" ORDER BY m.dealdate, m.midx, d.seq");

			string sSQL = sbQuery.ToString();

			dtTable = GVar.Db.GetDataTable(sSQL);
			// rowtype stays DBNull on real slip lines. The opening row sets it to 0, and
			// ShowAcntBook opens only rows where it is DBNull.
			dtTable.Columns.Add("balance", typeof(double));
			dtTable.Columns.Add("rowtype", typeof(sbyte));

			// The opening amounts use the box's customer and account codes and the period start
			// date.
			AddBeginningBalance2(dtTable, fbCustomer.Code, fbAccount.Code, termDate.SelectedDate1);
			CalcBalance2(dtTable);

			AccountBookMstTable.AddMonthlyAccount(dtTable, "dealdate", new string[] { "dr_amt", "cr_amt" }, "brief_cont", Properties.Resources.Str06801, Properties.Resources.Str06802);

			// 테이블의 모든행을 '변경되지 않음' 으로 설정하여, 조회직후 그리드쪽에서 셀 갱신으로 변경되는 것을 방지함
			dtTable.AcceptChanges();
			dataGrid.ItemsSource = dtTable;

			if (dtTable.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}

			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Inserts one opening row holding the summed debit and credit before _beginDate. With an
		/// empty customer code, which is the no-customer case, both amounts are 0. Its midx stays
		/// DBNull, so it cannot be opened as a slip.
		/// </summary>
		private void AddBeginningBalance2(DataTable _dtTable, string _acntcustCode, string _acntCode, DateTime _beginDate)
		{
			double dSumDrAmount, dSumCrAmount;

			if (_acntcustCode == string.Empty)
			{
				dSumDrAmount = 0;
				dSumCrAmount = 0;
			}
			else
			{
				AccountBookMstTable.GetCustomerBeginningBalance(GVar.Db, _beginDate, _acntcustCode, _acntCode, (int)this.cmbOffice.SelectedValue, m_balanceSide, false, out dSumDrAmount, out dSumCrAmount);
			}

			DataRow newRow = _dtTable.NewRow();

			newRow["brief_cont"] = Properties.Resources.Str05055; // "이월금액"
			newRow["rowtype"] = 0;
			newRow["dr_amt"] = dSumDrAmount;
			newRow["cr_amt"] = dSumCrAmount;

			// Inserting at index 0 puts the opening row ahead of the date-ordered lines, so it
			// becomes the first step of the running total.
			_dtTable.Rows.InsertAt(newRow, 0);
		}

		/// <summary>
		/// Running total over the rows in table order, starting from 0, with DBNull amounts read as
		/// 0. For example, on the Debit side an opening dr 1000 gives 1000, a line of dr 200 gives
		/// 1200, and a line of cr 500 gives 700.
		/// </summary>
		private void CalcBalance2(DataTable _dtTable)
		{
			double dBalance;
			double dDrAmount;
			double dCrAmount;

			dBalance = 0;

			if (m_balanceSide == AccountDrCrType.Debit)
			{
				foreach (DataRow row in _dtTable.Rows)
				{
					dDrAmount = row["dr_amt"] == DBNull.Value ? 0 : (double)row["dr_amt"];
					dCrAmount = row["cr_amt"] == DBNull.Value ? 0 : (double)row["cr_amt"];

					// 차변잔액
					dBalance += dDrAmount - dCrAmount;
					row["balance"] = dBalance;
				}
			}
			else
			{
				foreach (DataRow row in _dtTable.Rows)
				{
					dDrAmount = row["dr_amt"] == DBNull.Value ? 0 : (double)row["dr_amt"];
					dCrAmount = row["cr_amt"] == DBNull.Value ? 0 : (double)row["cr_amt"];

					// 대변잔액
					dBalance += dCrAmount - dDrAmount;
					row["balance"] = dBalance;
				}
			}
		}

		/// <summary>
		/// Printing needs the print permission. The print header uses the window title with the tab
		/// header, the office name, and a center line with the period plus the customer and account
		/// when they are set.
		/// </summary>
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068, string.Empty);
				return;
			}

			TabItem tabSelected = (TabItem)this.tabMain.SelectedItem;
			string sAccountCode = string.Empty;
			string sAccountName = string.Empty;
			string sCustomerCode = string.Empty;
			string sCustomerName = string.Empty;
			
			MjDataGrid dataGrid;
			MjDateTerm termDate;

			if (this.tabMain.SelectedIndex == 0)
			{
				dataGrid = this.dataGrid1;
				termDate = this.termDate1;
				sAccountCode = this.fbAcnt1.Code;
				sAccountName = this.fbAcnt1.Text;

				sCustomerCode = this.fbAcntCustomer1.Code;
				sCustomerName = this.fbAcntCustomer1.Text;
			}
			else
			{
				dataGrid = this.dataGrid2;
				termDate = this.termDate2;
				sAccountCode = this.fbAcnt2.Code;
				sAccountName = this.fbAcnt2.Text;

				sCustomerCode = this.fbAcntCustomer2.Code;
				sCustomerName = this.fbAcntCustomer2.Text;
			}

			MjDataGridPrintContent contents = new MjDataGridPrintContent();
			contents.Header.Title = string.Format("{0}({1})", this.Title, tabSelected.Header.ToString());
			// Takes the office combo text from two characters after the first ']'. If there is no
			// ']', IndexOf returns -1 and the text from index 1 is used.
			contents.Header.LeftText = this.cmbOffice.Text.Substring(this.cmbOffice.Text.IndexOf("]") + 2);

			string sText = string.Format(Properties.Resources.Str06871, termDate.Text1, termDate.Text2);

			if (sCustomerCode != string.Empty)
			{
				sText += string.Format(Properties.Resources.Str06872, sCustomerCode, sCustomerName);
			}

			if (sAccountCode != string.Empty)
			{
				sText += string.Format(Properties.Resources.Str06873, sAccountCode, sAccountName);
			}

			sText += ")";
			contents.Header.CenterText = sText;
			dataGrid.PrintDialog(contents, false, null, true);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			MjDataGrid dataGrid;

			if (this.tabMain.SelectedIndex == 0)
			{ 
				dataGrid = this.dataGrid1;
			}
			else
			{
				dataGrid = this.dataGrid2;
			}

			GMod.ExportToExcel(dataGrid);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// An office change points both customer find boxes at the new office, clears them, and
		/// re-runs the query for the current tab.
		/// </summary>
		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// 최초 로딩시 실행안함
			if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
			{
				return;
			}

			// 시스템에 의해 콤보박스의 SelectedIndex가 변경되어 다시 이벤트가 발생하는 것을 방지
			// 조회조건 초기화 시 실행안함
			// valuepath를 고정된 ocode가 아닌 cmbOffice.SelectedValuePath를 사용해야함. 
			int ocode = (int)((e.AddedItems[0]) as DataRowView)[this.cmbOffice.SelectedValuePath];

			((AcntCustomersFindWindow.Params)this.fbAcntCustomer1.Parms).Ocode = ocode;
			// The box is cleared because a code picked under the old office no longer matches its
			// search office.
			this.fbAcntCustomer1.ClearTextAndCode();

			((AcntCustomersFindWindow.Params)this.fbAcntCustomer2.Parms).Ocode = ocode;
			this.fbAcntCustomer2.ClearTextAndCode();

			// If the added item's value differs from the combo's current SelectedValue, the
			// handler stops after updating the find boxes and no query runs.
			if (ocode != (int)this.cmbOffice.SelectedValue)
			{
				return;
			}

			// 조회
			ControlsUtil.PerformClick(this.btnQuery);
		}

		private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// After a successful find, the query runs automatically only when the current tab's
		/// required box has a code: the account box on the first tab, the customer box on the
		/// second.
		/// </summary>
		private void findbox_AfterFind(object sender, bool succ)
		{
			if (succ == false) { return; }

			if (tabMain.SelectedIndex == 0)
			{
				if (fbAcnt1.Code != string.Empty)
				{
					// 조회
					ControlsUtil.PerformClick(this.btnQuery);
				}
			}
			else
			{
				if (this.fbAcntCustomer2.Code != string.Empty)
				{
					// 조회
					ControlsUtil.PerformClick(this.btnQuery);
				}
			}
		}

		/// <summary>
		/// Only the left button acts. A double-click on the first grid's view drills down to the
		/// second tab; on any other sender it opens the slip.
		/// </summary>
		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			if (sender == this.dataview1)
			{
				ShowDetails();
			}
			else
			{
				ShowAcntBook();
			}
		}

		/// <summary>
		/// FocusedRowHandle Int32.MinValue is treated as no focused row and gives null. A row that
		/// is not a DataRowView also gives null.
		/// </summary>
		private DataRowView GetFocusedRowView(MjDataGrid dataGrid)
		{
			int nFocusedRowHandle = dataGrid.View.FocusedRowHandle;
			if (nFocusedRowHandle == Int32.MinValue)
			{
				return null;
			}

			return dataGrid.GetRow(nFocusedRowHandle) as DataRowView;
		}

		/// <summary>
		/// Copies the first tab's period, the row's customer and the first tab's account to the
		/// second tab. The tab switch and query are queued on the dispatcher, so they run after
		/// this double-click handler returns.
		/// </summary>
		private void ShowDetails()
		{
			DataRowView focusedView = GetFocusedRowView(this.dataGrid1);

			if (focusedView == null)
			{
				return;
			}

			this.termDate2.SelectedDate1 = termDate1.SelectedDate1;
			this.termDate2.SelectedDate2 = termDate1.SelectedDate2;
			// For the unassigned row, this sets an empty code with the row's '(미지정)' name as text.
			this.fbAcntCustomer2.SetTextCode(focusedView["ac_ccode"], focusedView["co_name"]);
			this.fbAcnt2.SetTextCode(this.fbAcnt1.Code, this.fbAcnt1.Text);
			
			this.Dispatcher.BeginInvoke(new Action(delegate ()
			{
				this.tabMain.SelectedIndex = 1;
				ControlsUtil.PerformClick(this.btnQuery);
			}));
		}
		
		private void ShowAcntBook()
		{
			DataRowView focusedView = GetFocusedRowView(this.dataGrid2);

			if (focusedView == null)
			{
				return;
			}

			// Rows without a midx and rows with any rowtype, such as the opening row, are not
			// slips and are ignored.
			if (focusedView["midx"] == DBNull.Value || focusedView["rowtype"] != DBNull.Value)
			{
				return;
			}

			int nMidx = (int)focusedView["midx"];
			int nSeq = (int)focusedView["seq"];

			// MdiChildShow may return an already open AcntBookSaveUC instead of the new one; that
			// window is then told to reload this slip and line.
			AcntBookSaveUC winCalendar = new AcntBookSaveUC(nMidx, nSeq);
			AcntBookSaveUC child = ((MainWindow)Application.Current.MainWindow).MdiChildShow(winCalendar) as AcntBookSaveUC;

			if (child == null)
			{
				return;
			}

			if (child != winCalendar)
			{
				child.RefreshDataTable(nMidx, nSeq);
			}
		}

		private void btnCustInfo_Click(object sender, RoutedEventArgs e)
		{
			this.FindOrigCCode();
		}

		/// <summary>
		/// Takes the current tab's customer code and looks up the customers row whose code1 equals
		/// it. It then opens the customer editor for that row's code; with no match, 0 is passed
		/// and a message is shown instead.
		/// </summary>
		private void FindOrigCCode()
		{
			string code = "";
			if (this.tabMain.SelectedIndex == 0)
			{
				if (this.fbAcntCustomer1.Code == "")
				{
					MessageBox.Show(J3Main.Properties.Resources.Str05026);
					return;
				}

				code = this.fbAcntCustomer1.Code;
			}
			else
			{
				if (this.fbAcntCustomer2.Code == "")
				{
					MessageBox.Show(J3Main.Properties.Resources.Str05026);
					return;
				}

				code = this.fbAcntCustomer2.Code;
			}

			// 원장코드가 있으면 조회창을 띄움 / 없으면 원장코드가 없습니다. 경고창 알림
			if (!string.IsNullOrEmpty(code))
			{
				string strQuery = "";
				strQuery = string.Format("SELECT code FROM customers WHERE code1 = '{0}'", SqlText(code));
				
				string customerCode = "";
				DataTable _dt = GVar.Db.GetDataTable(strQuery);
				if (_dt != null && _dt.Rows.Count > 0)
				{
					customerCode = _dt.Rows[0]["code"].ToString();
				}

				this.ShowCustomerInfoWindow(string.IsNullOrEmpty(customerCode) ? 0 : Convert.ToInt32(customerCode));
			}
		}

		/// <summary>
		/// A code of 0 means no customers row was found for the ledger code.
		/// </summary>
		private void ShowCustomerInfoWindow(int _ccode)
		{
			if (_ccode == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04056, string.Empty);		// 원장마스터코드가 등록되지 않았습니다.
				return;
			}

			// Opens the customer editor modally in edit mode with the same owner as this window.
			CustomersSaveWindow win = new CustomersSaveWindow(SaveMode.EDIT);
			win.Code = _ccode.ToString();
			win.Owner = this.Owner;
			win.BizType = BizMode.BOTH;
			win.ShowDialog();
		}

		/// <summary>
		/// Source for both tax classification combos: code_dictionary entries of category 30, with
		/// code as value and name as display text, ordered by code.
		/// </summary>
		private static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
		{
			return new FillComboBoxUtil.FillComboBoxData
			{
				TableName = "code_dictionary",
				ValueField = "code",
				DisplayField = "name",
				SqlWhere = "cate_code = 30", // 세금계산서
				SqlOrderBy = "code"
			};
		}

		/// <summary>
		/// Mouse movement over the tax combos passes the sender and a fixed tag to
		/// GMod.MsgDevelopmentNumber.
		/// </summary>
		private void cmbTaxclassification_MouseMove(object sender, MouseEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "#19235");
		}
	}
}
