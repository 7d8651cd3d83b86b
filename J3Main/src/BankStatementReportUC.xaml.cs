/*
 * Shows a statement of money movements for a date range: payment and receive rows and cashbook
 * rows are combined into one SQL query with UNION ALL, loaded into the grid, topped with an
 * opening-balance row, and then given a running balance. InitControls must run before any query,
 * because it loads the sub-code cache that fillComboSubcode filters to fill the account combo. The
 * filter controls and the fields m_PaymentType, m_iTypeCode2 and i_OtherPayType are shared by
 * RefreshSheet and GetBeginningBalance, so both build matching WHERE clauses. SettermDate lets a
 * caller preset the filters; a one-shot timer then applies them on the UI thread and runs the
 * query. When AddonMarsaYn is on, double-clicking a payment or receive row opens its edit window
 * and re-queries afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Data;
using System.Windows.Threading;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using J3Main.UserControls;

namespace J3Main
{
	/// <summary>
	/// BankStatementReportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
    public partial class BankStatementReportUC : MdiChildCommon        
    {
		/// <summary>
		/// Per-user form settings: it stores the sort index and the include-fees flag, and its ID
		/// is used to key the grid and find-setup settings.
		/// </summary>
		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;

		/// <summary>
		/// Selects the dealtype for payment and receive rows; OTHER means i_OtherPayType is used
		/// instead.
		/// </summary>
		PaymentType m_PaymentType;
		/// <summary>
		/// Selects the cashbook ctype; the shown code always sets it together with m_PaymentType to
		/// the same value.
		/// </summary>
		PaymentType m_iTypeCode2;
		/// <summary>
		/// Set by SettermDate so that InitControls leaves the date range alone for the timer to
		/// fill in instead of resetting it to today.
		/// </summary>
		bool m_bFrormFundAccounts;
		int i_OtherPayType = 0;
		FindSetupWindow m_FindSetupWindow;

		/// <summary>
		/// Cache of credit card and bankbook sub-codes, with primary key "code" such as "2-15"
		/// (type code, dash, nidx).
		/// </summary>
		private DataTable m_dtSubCodes;

		/// <summary>
		/// One-shot timer created by SettermDate and disposed in its own Elapsed handler.
		/// </summary>
		System.Timers.Timer _timer;

		public BankStatementReportUC(string sTitle = "")
        {
            InitializeComponent();
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			// Grid layout settings are keyed by the form config ID, so each form keeps its own
			// layout.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			if(sTitle != "")
            {
				Title = sTitle;
            }

			// Find-column settings are stored under the form ID plus "_FindSetup".
			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
        {
			// A failed init closes the control before the user can use any filter.
			if(!InitControls())
            {
				Close();
				return;
            }
        }

		private bool InitControls()
		{
			if (LoadedCommon(m_cfgForm) == false) return false;


            // The only difference between the branches is the second argument to
            // GetFillComboBoxData. In both, the ALL item sits at index 0, so SelectedIndex 0 means
            // "every office" throughout this class.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            if (GVar.LoginUser.IsAdmin == false) cmbOffice.IsEnabled = false;

			// cmbAcnt index meaning as used by the queries: 0 takes both parts, 1 only
			// payment/receive rows, 2 only cashbook rows.
			var items = new List<KeyValuePair<int, string>>();
			items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));	// (전체)
			items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04542));	// 통장입출
			items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04543));	// 출납장입출
			this.cmbAcnt.ItemsSource = items;

			this.cmbAcnt.SelectedIndex = 0;

			// Restores the saved sort choice; the default "0" sorts by date, account name and
			// detail.
			this.cmbSort.SelectedIndex = int.Parse(m_cfgForm.GetValue("출납내역_정렬", "0"));

			this.m_PaymentType = PaymentType.BANK_BOOK;
			this.m_iTypeCode2 = m_PaymentType;

			// Every type except OTHER is cast to its enum value; OTHER becomes 0, and
			// fillComboSubcode treats 0 as "no sub-codes".
			sbyte typeCode1 = (this.m_PaymentType != PaymentType.OTHER) ? (sbyte)m_PaymentType : (sbyte)0;

			// This must run before fillComboSubcode, which filters m_dtSubCodes with Select.
			LoadAllSubCodes();

			if (typeCode1 > 1)
			{
				// When the ALL office item gives a value of 0 or below, the account list is
				// filtered by the login user's office instead.
				int ocode = (int)this.cmbOffice.SelectedValue;
				if (ocode <= 0)
				{
					ocode = GVar.LoginUser.OfficeCode;
				}
				fillComboSubcode(this.cmbSubcode, typeCode1, true, ocode);
			}
			InitSpread();

			// The value was saved with bool.ToString ("True"/"False"), which bool.Parse accepts
			// because it ignores case.
			this.chkIncludeFees.IsChecked = bool.Parse(m_cfgForm.GetValue("통장입출명세서_수수료포함", "false"));

			// Only a normal open resets the range to today; a preset from SettermDate keeps its
			// dates.
			if (m_bFrormFundAccounts == false)
			{
				termDate.ToDay();
				m_bFrormFundAccounts = false;

            }

			// 찾기 환경
			m_FindSetupWindow.AddA("c.comp_name", Properties.Resources.Str01276);
			// The find columns come from the customers alias c and the payment/receive alias s, so
			// the search text only filters the payment/receive part of the query, not the cashbook
			// part.
			m_FindSetupWindow.AddA("s.remarks", Properties.Resources.Str00126);
			m_FindSetupWindow.AddA("c.comp_sn", Properties.Resources.Str00295);
			// Recent settings are loaded after the columns are registered so that saved selections
			// can match them.
			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = Owner;

			return true;
        }
        private void InitSpread()
        {
            // Amount columns use the configured decimal count. Only the four movement columns get
            // totals, because a sum of running balances would mean nothing.
            dataGrid.SetMjStyle(this.m_cfgGrid, this);
            dataGrid.SetColumnTypeNumber("inmoney", GVar.ConfigDB.OptAmtDecNum, false, true);
            dataGrid.SetColumnTypeNumber("infee", GVar.ConfigDB.OptAmtDecNum, false, true);
            dataGrid.SetColumnTypeNumber("outmoney", GVar.ConfigDB.OptAmtDecNum, false, true);
            dataGrid.SetColumnTypeNumber("outfee", GVar.ConfigDB.OptAmtDecNum, false, true);
            dataGrid.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum, false, true);
            dataGrid.AddTotalSummary("inmoney", GVar.ConfigDB.OptAmtDecNum);
			dataGrid.AddTotalSummary("infee", GVar.ConfigDB.OptAmtDecNum);
			dataGrid.AddTotalSummary("outmoney", GVar.ConfigDB.OptAmtDecNum);
			dataGrid.AddTotalSummary("outfee", GVar.ConfigDB.OptAmtDecNum);
        }

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// The permission check runs after rendering; without permission the control closes
			// straight away.
			if (GVar.Auth.CheckAuth(this.GetType().Name) == false) { this.Close(); return; }      // 권한 체크
		}

		private void Window_Closing(System.Object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// The find-setup window is owned here, so it is closed along with the form before the
			// settings and layout are saved.
			this.m_FindSetupWindow.Close();
			ClosingCommon(m_cfgForm);
			dataGrid.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// F5 queries, F7 prints, F8 exports and Esc closes, but only when no modifier key is
			// held.
			switch (e.Key)
			{
				case System.Windows.Input.Key.F5:
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						btnQuery.PerformClick();
						e.Handled = true;
					}
					break;
				case System.Windows.Input.Key.F7:
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						btnPrint.PerformClick();
						e.Handled = true;
					}
					break;
				case System.Windows.Input.Key.F8:
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						btnExcel.PerformClick();
						e.Handled = true;
					}
					break;
				case System.Windows.Input.Key.Escape:
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						btnClose.PerformClick();
						e.Handled = true;
					}
					break;
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}

		private void RefreshSheet()
		{
			// Ranges longer than one year are refused before any SQL is built.
			if (this.termDate.IsMoreThenOneYear())
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR);
				return;
			}

			Cursor = Cursors.Wait;

			DataTable tb;
			StringBuilder sb = new StringBuilder();
			string where1 = string.Empty;
			string sSubCode = string.Empty;
			// With a bank book and all offices, the filter expands to every bankbook sharing the
			// selected one's name and account holder, quoted for the string comparison used below,
			// e.g. "'5','9'".
			if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0)
			{
				sSubCode = GetAccountCode(this.cmbSubcode.SelectedValue.ToString(), true);//  통장일때 계좌번호까지 포함   
			}
			else
			{
				sSubCode = "";
			}
			//=====================================================================

			if (this.cmbAcnt.SelectedIndex < 2)
			{
				if (m_PaymentType == PaymentType.BANK_BOOK)
				{
					// The bankbook join supplies b.hidden and b.acntnumber for the bank-book case.
					where1 += " INNER JOIN bankbook AS b ON b.nidx = s.subcode";
				}

				// where1 is appended to both the payment SELECT and the receive SELECT, so both
				// halves are filtered the same way.
				where1 += string.Format(" WHERE s.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);

				if (this.cmbOffice.SelectedIndex > 0)
				{
					where1 += string.Format(" AND s.ocode = {0}", this.cmbOffice.SelectedValue);
				}

				// Zero-total rows are dropped unless the database user is "sampledbuser".
				if (GVar.Db.DbUser.Equals("sampledbuser") == false)
				{
					where1 += " AND s.total <> 0";
				}

				if (m_PaymentType != PaymentType.OTHER)
				{
					where1 += string.Format(" AND s.dealtype = {0}", (sbyte)m_PaymentType);
				}
				else
				{
					where1 += string.Format(" AND s.dealtype = {0}", i_OtherPayType);
				}

				// Index 0 of the account combo is the "all" item, so a sub-code filter applies
				// only to a real selection.
				if (this.cmbSubcode.SelectedIndex > 0)
				{
                    if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0)
					{
						where1 += string.Format(" AND s.subcode in ({0})", sSubCode);
					}
					else
					{
						where1 += string.Format(" AND s.subcode = '{0}'", this.cmbSubcode.SelectedValue);
					}
				}

				if (m_PaymentType == PaymentType.BANK_BOOK && this.chkViewHidden.IsChecked == false)
				{
					where1 += " AND b.hidden = 0";
				}

				if (this.txtFind.Text != string.Empty
					&& this.m_FindSetupWindow.SelCount() > 0)
				{
					// The search condition is wrapped in parentheses so that OR terms from GetSQL
					// cannot escape the surrounding AND chain.
					where1 += " AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
				}

				//============================================================
				//지출내역
				sb.Append("SELECT 1, s.nidx AS code, s.dealdate, '" + Properties.Resources.Str04542.PadRight(50) + "' AS acntname");//출납명만 보여주려고 강제 셋팅
				// Payment rows are outflows: the amount and fee go to the out columns, and the in
				// columns are 0.
				sb.Append(", c.comp_name AS detail, 0 AS inmoney, 0 AS infee, s.amount AS outmoney, s.fee AS outfee,s.subcode");
				sb.Append(", s.remarks");
				sb.Append(", s.data_created");
				sb.Append(", c.comp_sn AS compSn");
				if (m_PaymentType == PaymentType.BANK_BOOK)
				{
					sb.Append(", b.acntnumber");
				}

				if (GVar.ConfigDB.AddonMarsaYn == true)
				{
					// data_part 0 marks a payment row; UpdateRecvPay uses it to choose the table
					// and BizMode.
					sb.Append(", s.nidx AS nidx_key, 0 AS data_part");
				}

				sb.Append(" FROM ");

				// SELECT * FROM
				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sb.Append("(");
				}

				// FROM payment s INNER JOIN ...
				sb.Append("(payment AS s INNER JOIN customers AS c ON s.ccode = c.code)");

				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sb.AppendFormat(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0}))", GVar.LoginUser.OfficeCode);
				}

				sb.Append(where1);


				sb.Append(" UNION ALL ");
				//=====================================
				//입금내역
				sb.Append("SELECT 1, s.nidx AS code, s.dealdate, '" + Properties.Resources.Str04542.PadRight(50) + "' AS acntname");//출납명만 보여주려고 강제 셋팅
				// Receive rows are inflows, the mirror image of the payment SELECT.
				sb.Append(", c.comp_name AS detail, s.amount AS inmoney, s.fee AS infee, 0 AS outmoney, 0 AS outfee,s.subcode");
				sb.Append(", s.remarks");
				sb.Append(", s.data_created");
				sb.Append(", c.comp_sn AS compSn");
				if (m_PaymentType == PaymentType.BANK_BOOK)
				{
					sb.Append(", b.acntnumber");
				}
				//마르사일경우 키값이 필요함
				if (GVar.ConfigDB.AddonMarsaYn == true)
				{
					// data_part 1 marks a receive row.
					sb.Append(", s.nidx AS nidx_key, 1 AS data_part");
				}

				sb.Append(" FROM ");
				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sb.Append("(");
				}

				sb.Append("(receive AS s INNER JOIN customers AS c ON s.ccode = c.code)");

				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sb.AppendFormat(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0}))", GVar.LoginUser.OfficeCode);
				}

				sb.Append(where1);

			}

			// The cashbook part is added for bank-book or credit-card types unless cmbAcnt is 1,
			// and always for OTHER.
			if (((m_iTypeCode2 == PaymentType.BANK_BOOK || m_iTypeCode2 == PaymentType.CREDIT_CARD) && this.cmbAcnt.SelectedIndex != 1) || m_iTypeCode2 == PaymentType.OTHER)
			{
				// UNION ALL is needed only at index 0, because at index 2 sb is still empty and
				// this SELECT starts the query.
				if (this.cmbAcnt.SelectedIndex == 0)
				{
					sb.Append(" UNION ALL ");
				}

				sb.Append(" SELECT 2, s.code, s.sdate AS dealdate, a.name AS acntname");
				sb.Append(", s.detail, s.income AS inmoney, 0 as infee, s.outlay AS outmoney, 0 AS outfee, s.subcode");
				sb.Append(", '' AS remarks");
				sb.Append(", s.data_created");
				sb.Append(", '' AS compSn");
				if (m_PaymentType == PaymentType.BANK_BOOK)
				{
					sb.Append(", b.acntnumber");
				}
				//마르사일경우 키값이 필요함
				if (GVar.ConfigDB.AddonMarsaYn == true)
				{
					// data_part 2 marks a cashbook row, which UpdateRecvPay ignores.
					sb.Append(", 0 AS nidx_key, 2 AS data_part");
				}

				sb.Append(" FROM ");

				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sb.Append("(");
				}

				sb.Append("(cashbook AS s INNER JOIN cashbook_accounts AS a ON s.acntcode = a.code)");

				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sb.AppendFormat(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0}))",
																													GVar.LoginUser.OfficeCode);
				}

				if (m_PaymentType == PaymentType.BANK_BOOK)
				{
					sb.Append(" INNER JOIN bankbook AS b ON b.nidx = s.subcode");
				}

					sb.AppendFormat(" WHERE s.sdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);

				if (this.cmbOffice.SelectedIndex > 0)
				{
					sb.AppendFormat(" AND s.ocode = {0}", this.cmbOffice.SelectedValue);
				}

				if (m_iTypeCode2 != PaymentType.OTHER)
				{
					sb.Append(" AND s.ctype = " + ((sbyte)m_iTypeCode2).ToString());
				}
				else
				{
					sb.Append(" AND s.ctype = " + i_OtherPayType.ToString());
				}

				// The cashbook account finder filters only this part; choosing an account also
				// switches cmbAcnt to 2 (see fbCashbookAcnt_AfterFind).
				if (this.fbCashbookAcnt.Code != string.Empty)
				{
					sb.AppendFormat(" AND s.acntcode = {0}", this.fbCashbookAcnt.Code);
				}

				if (this.cmbSubcode.SelectedIndex > 0)
				{
					if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0)
					{
						// Cashbook subcode is compared as a number here, so the expanded list is
						// unquoted, e.g. "5,9".
						sSubCode = GetAccountCode(this.cmbSubcode.SelectedValue.ToString(), false);
					}
					else
					{
						sSubCode = "";
					}

					if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0)
					{
						sb.Append(" AND s.subcode IN (" + sSubCode + ")");
					}
					else
					{
						sb.Append(" AND s.subcode = " + this.cmbSubcode.SelectedValue?.ToString());

					}
				}

				
				if (m_PaymentType == PaymentType.BANK_BOOK && this.chkViewHidden.IsChecked == false)
				{
					sb.Append(" AND b.hidden = 0");
				}
			}


			// An empty query means neither part was selected, so nothing is loaded.
			if (sb.Length == 0)
			{
				Cursor = Cursors.Arrow;
				return;
			}

			// Positional sort: column 3 is dealdate, 4 acntname, 5 detail and 12 data_created, in
			// the shared SELECT column order.
			sb.Append(" ORDER BY 3");
			if (this.cmbSort.SelectedIndex == 0)
			{
				sb.Append(", 4, 5");
			}
			else
			{
				sb.Append(", 12");
			}

			string sQuery = sb.ToString();

			tb = GVar.Db.GetDataTable(sQuery, true);
			// balance and rowtype are not query columns; they are added here to be filled locally.
			tb.Columns.Add("balance", typeof(double));
			tb.Columns.Add("rowtype", typeof(sbyte));

			// The opening row must be inserted at index 0 before RefreshBalance, which starts at
			// row 1 and reads row 0's balance.
			AddBeginningBalance(tb);
			RefreshBalance(tb, 1);

			// AcceptChanges leaves the added and edited rows unmodified before they are bound to
			// the grid.
			tb.AcceptChanges();
			dataGrid.ItemsSource = tb;

			if (tb.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}

			Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Returns the balance carried into _destDate. It sums one row per UNION part: minus
		/// payments, plus receives, the bankbook_begin amount, and cashbook income minus outlay,
		/// all dated before _destDate. Fees are counted only when chkIncludeFees is checked.
		/// </summary>
		double GetBeginningBalance(string _destDate)
		{
			double retval = 0.0;
			string where1 = string.Empty;
			string acnt_num = string.Empty;
			string sql = string.Empty;

			// Bill-note statements carry no opening balance, which matches RefreshBalance zeroing
			// their running balance.
			if (m_PaymentType == PaymentType.BILL_NOTE)
			{
				return 0.0;
			}

			if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0)
			{
				where1 = GetAccountCode(this.cmbSubcode.SelectedValue.ToString(), false);//  통장일때 계좌번호까지 포함
			}
			else
			{
				where1 = "";
			}

			DataTable dt;

            //숨김 계좌 조회않음
			if (this.chkViewHidden.IsChecked == false)
            {
				//조회에 사용응될 codeList
				List<KeyValuePair<int, string>> listData = this.cmbSubcode.ItemsSource as List<KeyValuePair<int, string>>;
				if (listData != null)
				{
					for (int i = 1; i < listData.Count; i++)
					{
						if (acnt_num != "") acnt_num += ",";
						acnt_num += "'" + listData[i].Key.ToString() + "'";
					}
				}
			}

			sql = "";
			if (this.chkIncludeFees.IsChecked == true)
			{
				sql += " SELECT SUM(a.amount + a.fee) * -1 as totamt";
			}
			else
			{
				sql += " SELECT SUM(a.amount) * -1 as totamt";
			}
			sql += " FROM payment as a";

			if (GVar.ConfigDB.AddonOfficesDirector == true)
			{
				sql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString()
																									+ ")";
			}
			sql += string.Format(" WHERE a.dealdate < '{0}'", _destDate);
			if(this.cmbOffice.SelectedIndex > 0)
            {
				sql += " AND a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            }
			if (GVar.Db.DbUser.Equals("sampledbuser") == false)
			{
				sql += " AND a.total <> 0";
			}
			sql += " AND a.dealtype = " + (m_PaymentType != PaymentType.OTHER ? ((sbyte)m_PaymentType).ToString() : i_OtherPayType.ToString());
			// cmbAcnt 2 keeps this SELECT so the UNION shape stays the same, but the always-false
			// condition makes it match no rows.
			if (this.cmbAcnt.SelectedIndex == 2) sql += " AND 1 = 0";
			if(this.cmbSubcode.SelectedIndex > 0)
            {
				if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0 && where1 != "")
				{
					sql += " AND a.subcode IN (" + where1 + ")";
				}
                else
				sql += " AND a.subcode = '" + this.cmbSubcode.SelectedValue?.ToString() + "'";
			}
            else if (this.chkViewHidden.IsChecked == false)
            {
				if (acnt_num != "") sql += " AND a.subcode IN (" + acnt_num + ")";
			}

			sql += " UNION ALL";
			if (this.chkIncludeFees.IsChecked == true)
			{
				sql += " SELECT SUM(a.amount + a.fee) as totamt";
			}
			else
			{
				sql += " SELECT SUM(a.amount) as totamt";
			}
			sql += " FROM receive as a";
			if (GVar.ConfigDB.AddonOfficesDirector == true)
			{
				sql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString()
																									+ ")";
			}
			sql += string.Format(" WHERE a.dealdate < '{0}'", _destDate);
			if (this.cmbOffice.SelectedIndex > 0)
			{
				sql += " AND a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
			}
			if (GVar.Db.DbUser.Equals("sampledbuser") == false)
			{
				sql += " AND a.total <> 0";
			}
			sql += " AND a.dealtype = " + (m_PaymentType != PaymentType.OTHER ? ((sbyte)m_PaymentType).ToString() : i_OtherPayType.ToString());
			if (this.cmbAcnt.SelectedIndex == 2) sql += " AND 1 = 0";
			if (this.cmbSubcode.SelectedIndex > 0)
			{
                if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0 && where1 != "")
				{
					sql += " AND a.subcode IN (" + where1 + ")";
				}
				else
				sql += " AND a.subcode = '" + this.cmbSubcode.SelectedValue?.ToString() + "'";
			}
            else if (this.chkViewHidden.IsChecked == false)
            {
				if (acnt_num != "") sql += " AND a.subcode IN (" + acnt_num + ")";
			}

            //통장 시작일
            if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbAcnt.SelectedIndex < 2)
            {
				sql += " UNION ALL";
				sql += " SELECT SUM(a.begin_amount) as totamt";
				sql += " FROM bankbook_begin as a";
				sql += " WHERE yyyymm = " + CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, termDate.SelectedDate1.Date).Replace("-", "");
                if (this.cmbSubcode.SelectedIndex > 0)
				{
                    if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0 && where1 != "")
                    {
						// bankbook_code is compared unquoted, so the quotes are stripped from the
						// lists built for payment and receive.
						sql += " AND a.bankbook_code IN (" + where1.Replace("'", "") + ")";
					}
					else
					sql += " AND a.bankbook_code = " + this.cmbSubcode.SelectedValue?.ToString();
				}
				else if (this.chkViewHidden.IsChecked == false && acnt_num != "")
				{
					sql += " AND a.bankbook_code IN (" + acnt_num.Replace("'", "") + ")";
				}
			}

            
			if (((m_iTypeCode2 == PaymentType.BANK_BOOK || m_iTypeCode2 == PaymentType.CREDIT_CARD) && this.cmbAcnt.SelectedIndex != 1) || m_iTypeCode2 == PaymentType.OTHER)
			{
                // The list is rebuilt without quotes because cashbook subcode is compared
                // numerically.
                acnt_num = "";

				//숨김 계좌 조회않음
				if (this.chkViewHidden.IsChecked == false)
				{
					//조회에 사용응될 codeList
					List<KeyValuePair<int, string>> listData = this.cmbSubcode.ItemsSource as List<KeyValuePair<int, string>>;
					if (listData != null)
					{
						for (int i = 1; i < listData.Count; i++)
						{
							if (acnt_num != "") acnt_num += ",";
							acnt_num += listData[i].Key.ToString();
						}
					}
				}

				sql += " UNION ALL";
				// IFNULL turns an empty cashbook range into 0 instead of NULL.
				sql += " SELECT IFNULL(SUM(a.income), 0) - IFNULL(SUM(a.outlay), 0) as totamt";
				sql += " FROM cashbook as a";
				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() 
																										+ ")";
				}
				sql += string.Format(" WHERE a.sdate < '{0}'", _destDate);
				if (this.cmbOffice.SelectedIndex > 0)
				{
					sql += " AND a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
				}
				sql += " AND a.ctype = " + (m_iTypeCode2 != PaymentType.OTHER ? ((sbyte)m_iTypeCode2).ToString() : i_OtherPayType.ToString());
				if (this.cmbSubcode.SelectedIndex > 0)
				{
					if (m_PaymentType == PaymentType.BANK_BOOK && this.cmbOffice.SelectedIndex == 0 && where1 != "")
					{
						sql += " AND a.subcode IN (" + where1 + ")";
					}
					else
					sql += " AND a.subcode = " + this.cmbSubcode.SelectedValue?.ToString();
				}
				else if (this.chkViewHidden.IsChecked == false && acnt_num != "")
				{
					sql += " AND a.subcode IN (" + acnt_num + ")";
				}
			}

			dt = GVar.Db.GetDataTable(sql);
			if (dt != null && dt.Rows.Count > 0)
			{
				// Each UNION part gives one totamt row, and they are added together; e.g. payments
				// -300, receives 500 and a begin amount of 1000 give 1200.
				foreach (DataRow row in dt.Rows)
				{
					retval += GMod.ConvertToDouble(row["totamt"]);
				}
			}
            return retval;
		}

		/// <summary>
		/// Inserts the opening row at index 0 with rowtype 0; its movement columns stay DBNull,
		/// which RefreshBalance reads as 0.
		/// </summary>
		void AddBeginningBalance(DataTable _dtTable)
		{
			double totamt = GetBeginningBalance(this.termDate.Text1);
			DataRow row = _dtTable.NewRow();
			row["acntname"] = Properties.Resources.Str05055;	// 월초 잔액
			row["rowtype"] = 0;
			row["balance"] = totamt;
			_dtTable.Rows.InsertAt(row, 0);
		}

		/// <summary>
		/// Fills a running balance from startRowIndex on, seeded from the row before it, so
		/// startRowIndex must be at least 1. Example with fees included: seed 1000, in 500 with fee
		/// 10 gives 1510, then out 200 with fee 5 gives 1305; without fees the same rows give 1500
		/// and 1300.
		/// </summary>
		void RefreshBalance(DataTable _dtTable, int startRowIndex)
		{
			DataRow row;
			double balance = (double)_dtTable.Rows[startRowIndex - 1]["balance"];
			double inamt = 0.0, infee = 0.0, outamt = 0.0, outfee = 0.0;

			for (int i = startRowIndex; i < _dtTable.Rows.Count; i++)
			{
				row = _dtTable.Rows[i];
				inamt = (row["inmoney"] == DBNull.Value ? 0.0 : GMod.ConvertToDouble(row["inmoney"]));
				infee = (row["infee"] == DBNull.Value ? 0.0 : GMod.ConvertToDouble(row["infee"]));
				outamt = (row["outmoney"] == DBNull.Value ? 0.0 : GMod.ConvertToDouble(row["outmoney"]));
				outfee = (row["outfee"] == DBNull.Value ? 0.0 : GMod.ConvertToDouble(row["outfee"]));
				if (this.chkIncludeFees.IsChecked == false)
				{
					infee = 0.0;
					outfee = 0.0;
				}

				balance += inamt + infee - (outamt + outfee);

				//지급어음은 잔액표시 안함.
				if (m_PaymentType == PaymentType.BILL_NOTE)
				{
					balance = 0.0;
				}

				row["balance"] = balance;
				// The row is accepted right away so balance edits do not mark it as modified.
				row.AcceptChanges();
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
			// Printing requires the "(GV)PrintYn" permission.
			if (!GVar.Auth.GetValue("(GV)PrintYn"))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068);		// 인쇄 권한이 없습니다.
				return;
			}

			MjDataGridPrintContent content = new MjDataGridPrintContent();
			content.Header.Title = this.Title;
			content.Header.LeftText = GVar.LoginUser.OfficeName;
			// The print header centre shows the queried date range.
			content.Header.CenterText = string.Format(Properties.Resources.Str04019, this.termDate.Text1, this.termDate.Text2);


			dataGrid.PrintDialog(content);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
			GMod.ExportToExcel(dataGrid);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
        {
			this.Close();
        }

		private void findbox_AfterFind(object sender, bool succ)
		{
			// A failed find does not trigger a query.
			if (succ == false) return;
			btnQuery.PerformClick();        // 조회 이벤트 발생
		}

		/// <summary>
		/// Caches every credit card ("1-nidx") and bankbook ("2-nidx") with its type, display name
		/// and office, and replaces and disposes any earlier cache. The hidden filter applies only
		/// to bankbooks and follows chkViewHidden at the time of the call.
		/// </summary>
		bool LoadAllSubCodes()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT CONCAT('1-', nidx) AS code, 1 AS type_code, nidx AS subcode, name AS subname, ocode FROM credit_card");
			sb.Append(" UNION ALL ");
			sb.Append("SELECT CONCAT('2-', a.nidx) AS code, 2 AS type_code, a.nidx AS subcode, CONCAT(b.bankalias, ' ', a.name) AS subname, ocode FROM bankbook AS a");
			sb.Append(" INNER JOIN bank AS b ON a.bankcode = b.code");
			if (this.chkViewHidden.IsChecked == false)
			{
				sb.Append(" WHERE a.hidden <> 1");
			}
			sb.Append(" ORDER BY 1, 3");

			if (m_dtSubCodes != null)
			{
				m_dtSubCodes.Dispose();
			}
			m_dtSubCodes = GVar.Db.GetDataTable(sb.ToString());
			if (m_dtSubCodes == null)
				return false;

			// The primary key on code is what lets GetSubName use Rows.Find.
			GVar.Db.CreateTablePrimaryKey(m_dtSubCodes, new string[] { "code" });

			return true;
		}

		/// <summary>
		/// typeCode 0 returns a fixed resource string; otherwise the "type-subcode" key is looked
		/// up, and a missing key returns the key itself, e.g. "2-15".
		/// </summary>
		string GetSubName(sbyte typeCode, int subcode)
		{
			if (typeCode == 0)
			{
				return Properties.Resources.Str00245;		// (안내)
			}
			else
			{
				string key = string.Format("{0}-{1}", typeCode, subcode);
				DataRow row = m_dtSubCodes.Rows.Find(key);
				if (row == null)
				{
					return key;
				}
				else
				{
					return row["subname"].ToString();
				}
			}
		}

		/// <summary>
		/// Rebuilds the combo as "all" (key 0) followed by the cached sub-codes of _cashType,
		/// limited to _ocode when it is above 0. A type of 0 or below leaves the combo empty.
		/// </summary>
		void fillComboSubcode(ComboBox _cmb, sbyte _cashType, bool _includeHidden, int _ocode)
		{
			// ItemsSource is cleared before Items.Clear, because Items cannot be cleared while an
			// ItemsSource is bound.
			_cmb.ItemsSource = null;
			_cmb.Items.Clear();
			if (_cashType <= 0)
			{
				return;
			}

			string filterString = "type_code = " + _cashType.ToString();
			if (_ocode > 0)
			{
				filterString += " AND ocode = " + _ocode.ToString();
			}
			DataRow[] rows = m_dtSubCodes.Select(filterString);
			if (rows == null)
			{
				return;
			}

			var listData = new List<KeyValuePair<int, string>>();
			listData.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
			foreach (DataRow row in rows)
			{
				// The direct cast requires the subcode column to come back as Int32.
				listData.Add(new KeyValuePair<int, string>((int)row["subcode"], row["subname"].ToString()));
			}

			_cmb.ItemsSource = listData;
			_cmb.SelectedIndex = 0;
		}

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			// Selection changes made during setup have no removed items and are skipped, so they
			// do not start a query.
			if (e.RemovedItems.Count == 0) return;

			// 조회조건의 사무실 변경에 따라 통장 목록 필터링함
			sbyte typeCode = (sbyte)PaymentType.BANK_BOOK;
			if (typeCode > 1)
			{
				// Unlike InitControls, the ALL office maps to 0 here, so the account list shows
				// every office's accounts.
				int ocode = (int)cmbOffice.SelectedValue;
				if (ocode <= 0)
				{
					ocode = 0;
				}
				fillComboSubcode(this.cmbSubcode, typeCode, true, ocode);
			}
			btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));        // 조회 이벤트 발생
		}

		private void cmbSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

			// The sort choice is saved before the query so it is kept even if the query fails.
			m_cfgForm.SetValue("출납내역_정렬", this.cmbSort.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));        // 조회 이벤트 발생
		}

		private void chkViewHidden_Click(object sender, RoutedEventArgs e)
		{
			// The cache is reloaded because its bankbook hidden filter depends on this checkbox;
			// the account combo is then rebuilt from the new cache.
			LoadAllSubCodes();

			sbyte typeCode = (sbyte)PaymentType.BANK_BOOK;
			if (typeCode > 1)
			{
				int ocode = int.Parse(cmbOffice.SelectedValue.ToString());
				if (ocode <= 0)
				{
					ocode = GVar.LoginUser.OfficeCode;
				}
				fillComboSubcode(this.cmbSubcode, typeCode, true, ocode);
			}

		}

		/// <summary>
		/// Expands one bankbook nidx into every bankbook nidx with the same name and account
		/// holder, the selected one included, joined by commas. bStr adds quotes for string
		/// comparisons, e.g. "'5','9'" versus "5,9".
		/// </summary>
		string GetAccountCode(string _scode, bool bStr = false)
        {
			string sql = string.Empty;
			string sSubCode = string.Empty;

			#region 계좌번호로 계좌코드 찾아서 다시 넣기

			sql = " SELECT b2.nidx";
			sql += " FROM bankbook AS b";
			sql += " INNER JOIN bankbook AS b2 ON (b.name = b2.name AND b.accountholder = b2.accountholder)";
			sql += " WHERE b.nidx = " + _scode;

            DataTable dt = GVar.Db.GetDataTable(sql);
				foreach (DataRow row in dt.Rows)
				{
					if (sSubCode != "") sSubCode += ",";
					if (bStr) sSubCode += "'" + row["nidx"]?.ToString() + "'";
					else sSubCode += row["nidx"]?.ToString();
				}
			#endregion

			return sSubCode;
		}

		/// <summary>
		/// Presets the filters from a caller. The timer delays applying them by 500 ms, and setting
		/// m_bFrormFundAccounts stops InitControls from overwriting the dates with today.
		/// </summary>
		public void SettermDate(DateTime mSelectedDate1, DateTime mSelectedDate2, string sAcnt, string sOffice, PaymentType mPaymentType, string subcode, int _iOtherType = 0)
		{
			_timer = new System.Timers.Timer();
			_timer.Interval = 500;
			_timer.Elapsed += (sender, e) => _timer_Elapsed(mSelectedDate1, mSelectedDate2, sAcnt, sOffice, mPaymentType, subcode, _iOtherType);
			_timer.Enabled = true;
			m_bFrormFundAccounts = true;
		}

		private void _timer_Elapsed(DateTime mSelectedDate1, DateTime mSelectedDate2, string sAcnt, string sOffice, PaymentType mPaymentType, string subcode, int _iOtherType = 0)
		{
			// System.Timers.Timer raises Elapsed on a thread-pool thread, so all control access is
			// marshalled through the Dispatcher.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.termDate.SelectedDate1 = mSelectedDate1;
				this.termDate.SelectedDate2 = mSelectedDate2;
				this.m_PaymentType = mPaymentType;
				this.m_iTypeCode2 = mPaymentType;
				// Setting Text selects the combo item whose display text matches.
				this.cmbAcnt.Text = sAcnt;
				this.cmbOffice.Text = sOffice;
				int ocode = (int)this.cmbOffice.SelectedValue;
				if (ocode <= 0)
				{
					ocode = GVar.LoginUser.OfficeCode;
				}
				// The account combo is rebuilt for the preset type before the preset subcode is
				// selected, so that the value exists in the list.
				fillComboSubcode(this.cmbSubcode, (sbyte)mPaymentType, true, ocode);
				if (cmbSubcode.Items.Count > 0)
				{
					this.cmbSubcode.SelectedValue = subcode;
				}
				// i_OtherPayType is set before RefreshSheet because the query reads it for the
				// OTHER type.
				i_OtherPayType = _iOtherType;
				RefreshSheet();
			}));
			// The timer repeats by default, so it is stopped and disposed after the first tick.
			_timer.Close();
			_timer.Enabled = false;
			_timer.Dispose();
		}

		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
            if (e.ChangedButton != MouseButton.Left)
            {
				return;
            }

			// nidx_key and data_part exist only when AddonMarsaYn is on, so editing is allowed
			// only then.
			if (GVar.ConfigDB.AddonMarsaYn == false)
			{
				return;
			}

			DataRowView row = (DataRowView)this.dataGrid.GetRow(this.dataGrid.View.FocusedRowHandle);
			UpdateRecvPay(row.Row,
						this.dataGrid.View.FocusedRowHandle,
						this.dataGrid.CurrentColumn.FieldName);
		}

		private void UpdateRecvPay(DataRow _nRow, int _iFocuse, string _sFieldName)
		{
			// The opening-balance row has no data_part, and cashbook rows (2) have no payment or
			// receive record to edit.
			if (_nRow["data_part"] == DBNull.Value)
			{
				return;
			}

			if (Int32.Parse(_nRow["data_part"].ToString()) == 2)
			{
				return;
			}

			BizMode _Type = BizMode.BOTH;
			if (Int32.Parse(_nRow["data_part"].ToString()) == 0)
			{
				_Type = BizMode.BUY;
			}
			else
			{
				_Type = BizMode.SALE;
			}

			string table_name = (_Type == BizMode.BUY ? "payment" : "receive");

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("SELECT nidx, dealtype FROM {0}", table_name);
			sb.AppendFormat(" WHERE nidx = {0}", _nRow["nidx_key"].ToString());
			// The current dealtype is read from the record itself to choose which edit window to
			// open.
			DataRow sRow = GVar.Db.GetDataRow(sb.ToString());
			if (sRow == null)
			{
				return;
			}

			RecvPaySaveWindow SaveWindow;
			// Bill-note records open the slip editor; everything else opens the regular
			// receive/payment editor for the matching BizMode.
			if (Convert.ToSByte(sRow["dealtype"]) == (sbyte)PaymentType.BILL_NOTE)
			{
				RecvPaySlipSaveWindow SlipWindow = new RecvPaySlipSaveWindow(SaveMode.EDIT);
				SlipWindow.Owner = this.Owner;
				SlipWindow.Nidx = sRow["nidx"].ToString();
				bool? retval = SlipWindow.ShowDialog();
				if (retval == true)
				{
					//grid reload
					this.Cursor = Cursors.Wait;
					this.RefreshSheet();
					this.Cursor = Cursors.Arrow;
					// After a successful save the sheet is re-queried, and focus returns to the
					// same row handle and column; the row order may differ after the reload.
					this.dataview.FocusedRowHandle = _iFocuse;
					this.dataGrid.CurrentColumn = this.dataGrid.Columns[_sFieldName];
					this.dataGrid.Focus();
				}
			}
			else
			{
				SaveWindow = new RecvPaySaveWindow(SaveMode.EDIT, _Type, -1);
				SaveWindow.Owner = this.Owner;
				SaveWindow.Nidx = sRow["nidx"].ToString();
				bool? retval = SaveWindow.ShowDialog();
				if (retval == true)
				{
					//grid reload
					this.Cursor = Cursors.Wait;
					this.RefreshSheet();
					this.Cursor = Cursors.Arrow;
					this.dataview.FocusedRowHandle = _iFocuse;
					this.dataGrid.CurrentColumn = this.dataGrid.Columns[_sFieldName];
					this.dataGrid.Focus();
				}
			}
		}

		private void chkIncludeFees_Click(object sender, RoutedEventArgs e)
		{
			if (e.RoutedEvent == null) return;

			// Only the setting is saved; the new fee choice takes effect on the next query.
			m_cfgForm.SetValue("통장입출명세서_수수료포함", this.chkIncludeFees.IsChecked.ToString());
		}




		private void fbCashbookAcnt_AfterFind(object sender, bool succ)
		{
			if (!succ) return;
			if(this.fbCashbookAcnt.Code != string.Empty)
            {
				// The cashbook account filter applies only to the cashbook part, so the view
				// switches to cashbook-only.
				this.cmbAcnt.SelectedIndex = 2;
            }
		}

		private void cmbAcnt_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

			if (this.cmbAcnt.SelectedIndex == 0 || this.cmbAcnt.SelectedIndex == 1)
			{
				// Views that include payment/receive rows clear the cashbook account filter.
				this.fbCashbookAcnt.SetTextCode(null, null);
			}
		}

		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:           
					// Enter in the search box runs the query.
					btnQuery.PerformClick();        // 조회 이벤트 발생
					e.Handled = true;
					break;
			}
		}

		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			this.m_FindSetupWindow.ShowDialog(this.btnFindSetup);
		}





	}
}
