/*
 * Shows a cash book report for a chosen date range with running balances. RefreshSheet builds a
 * SQL query from the filter controls and loads cashbook rows joined with account names. It adds
 * sub-account names and a balance column, puts an opening-balance row first and binds the table to
 * dataGrid1. Per-account daily, monthly and total subtotals and a grand total are then added
 * according to the stored form settings, and RefreshBalance writes the running balance down the
 * rows. m_dtSubCodes is reloaded on every query and feeds both the grid's sub-account names and
 * the sub-account combo's items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using DevExpress.Xpf.Docking.Base;
using J3Main.Modules;
using System.Text;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib.DB;
using MjWpfForms;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CashBookReportUC : MdiChildCommon
    {
        // 폼 설정 클래스 인스턴스
        IConfigManager m_cfgForm;

        // 그리드 설정 클래스 인스턴스
        IConfigManager m_cfgGrid;

        // 데이터 보관
        DataTable m_dtTable;

		/// <summary>
		/// Lookup of card and bankbook sub-accounts keyed by "type-id" codes such as "2-15", with
		/// type 1 for cards and type 2 for bankbooks.
		/// </summary>
		DataTable m_dtSubCodes;

        // 생성자
        public CashBookReportUC()
        {
            // Form settings must be created before grid settings, because the grid config is
            // looked up by the form config's ID.
            InitializeComponent();

            // 폼 설정
            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            // 그리드 설정
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Closes the window if common loading or control setup fails; the first query runs later,
        /// in Window_ContentRendered.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 로딩
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // 컨트롤 초기화
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        // 컨트롤 초기화
        private bool InitControls()
        {
            // 날짜검색 초기화
            termDate1.ThisMonth();

            //부속사무에 지점추가시 관계된 지점만 표시되어야함, 해당 자료리스트만 표시, 검색콤보도 해당지점으로, 
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // Non-admins stay locked to the preselected login office.
            if (GVar.LoginUser.IsAdmin == false)
                cmbOffice.IsEnabled = false;

            // 스프레드 초기화
            InitSpread();

            // 폼설정 초기화
            InitFormConfig();

            return true;
        }

        // 스프레드 초기화
        private void InitSpread()
        {
            // The grid layout applied from m_cfgGrid is written back by MjSaveLayout when the
            // window closes.
            this.dataGrid1.SetMjStyle(
                m_cfgGrid,
                this);

            // 작성자, 수정자
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 수금/지급
			var itemList = new List<KeyValuePair<sbyte, string>>();
            // Pay-type codes 0, 1 and 2 are the values stored in the column; the list only maps
            // them to display labels.
            itemList.Add(new KeyValuePair<sbyte, string>(0, Properties.Resources.Str00245)); // "일반입출"));
            itemList.Add(new KeyValuePair<sbyte, string>(1, Properties.Resources.Str00894)); // "수금"));
            itemList.Add(new KeyValuePair<sbyte, string>(2, Properties.Resources.Str01223)); // "지급"));
            cmbColPayType.ItemsSource = itemList;

            // 금액
            dataGrid1.SetColumnTypeNumber("income", GVar.ConfigDB.OptAmtDecNum);
            // The locally computed balance column uses the same configured decimal places as the
            // income and outlay amounts.
            dataGrid1.SetColumnTypeNumber("outlay", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum);
        }

        // 폼설정 초기화
        private void InitFormConfig()
        {
        }

        /// <summary>
        /// The view permission is checked only after rendering; if it passes, a simulated query
        /// click loads the report without user action.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 조회권한 참조
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // 조회 버튼 이벤트 발생
            btnQuery.RaiseEvent(
                new RoutedEventArgs(Button.ClickEvent));
        }

        // 윈도우가 닫혔을 때
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // 폼 설정 저장
            ClosingCommon(m_cfgForm);

            // 그리드 레이아웃 저장
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Hotkeys fire only with no modifier keys pressed; Handled keeps the key from reaching
            // other controls.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        // 조회 버튼 이벤트
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // RefreshSheet runs synchronously on the UI thread, so the wait cursor covers the
            // whole query and grid rebuild.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        // 출력 버튼 이벤트
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without the print permission a message is shown and no dialog opens.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent pc = new MjDataGridPrintContent();
            pc.Header.Title = this.Title;
            pc.Header.LeftText = GVar.LoginUser.OfficeName;
            // The printed header repeats the queried date range using termDate1's texts.
            pc.Header.CenterText = string.Format(Properties.Resources.Str04019, // "{0} ~ {1}",
                termDate1.Text1, termDate1.Text2);
            pc.IsLandscape = false;

            dataGrid1.PrintDialog(
                pc,
                false);
        }

        // 엑셀 버튼 이벤트
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        // 옵션 버튼 이벤트
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window edits m_cfgForm directly; RefreshSheet reads the subtotal settings
            // on every run, so changes take effect from the next query.
            var wnd = new CashBookReportOptionWindow(m_cfgForm);
            wnd.Owner = this.Owner;
            if (wnd.ShowDialog() != true) return;

            // 폼설정 초기화
            InitFormConfig();
        }

        // 닫기 버튼 이벤트
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Order matters: the sub-code lookup must load before AddLocalColumns, m_dtTable must be
        /// set before the opening row is added, and subtotals must exist before balances are
        /// written.
        /// </summary>
        private void RefreshSheet()
        {
			DataTable dt;

            var sb = new StringBuilder();
            sb.Append("SELECT a.*");
            sb.Append(", b.name AS acntname, 0 AS rowtype");
            // Settings are stored as the strings "True"/"False" and default to "True", so monthly
            // totals appear only when explicitly set to "False"; sdate_month exists only in that
            // case and is the monthly grouping column.
            if (m_cfgForm.GetValue("계정별입출현황_월계생략", true.ToString()) == false.ToString())
                sb.Append(", DATE_FORMAT(a.sdate, '%Y-%m') AS sdate_month");
            sb.Append(" FROM cashbook a");
            sb.Append(" INNER JOIN cashbook_accounts b ON a.acntcode = b.code");
            // In director mode only rows from sub offices linked to the login office are returned.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                sb.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
            sb.AppendFormat(" WHERE a.sdate BETWEEN '{0}' AND '{1}'", termDate1.Text1, termDate1.Text2);
            // Index 0 means all; index n filters on ctype n-1, e.g. index 2 selects ctype 1.
            if (cmbCashType.SelectedIndex > 0)
            {
                sb.AppendFormat(" AND a.ctype = {0}", cmbCashType.SelectedIndex - 1);
            }
            if (cmbSubcode.SelectedIndex > 0)
            {
                sb.AppendFormat(" AND a.subcode = {0}", cmbSubcode.SelectedValue);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sb.AppendFormat(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            }
            if (fbCashbookAcnt.Code != "")
            {
                sb.AppendFormat(" AND a.acntcode = {0}", fbCashbookAcnt.Code);
            }
            if (txtDetail.Text != "")
            {
                // Backslashes and single quotes are doubled so the text is matched literally
                // inside the quoted LIKE pattern.
                sb.AppendFormat(" AND a.detail LIKE '%{0}%'", txtDetail.Text.Replace("\\", "\\\\").Replace("'", "''"));
            }
            // Index 1 keeps income rows, 2 keeps outlay rows, and any other index adds no filter.
            switch (cmbInOutType.SelectedIndex)
            {
                case 1: sb.Append(" AND a.income IS NOT NULL"); break;
                case 2: sb.Append(" AND a.outlay IS NOT NULL"); break;
            }
            switch (cmbTransfer.SelectedIndex)
            {
                case 1: sb.Append(" AND a.transfer = true"); break;
                case 2: sb.Append(" AND a.transfer = 0"); break;
            }
            // Sorting keeps each account's rows together in date order, which the subtotal groups
            // and the running balance follow.
            sb.Append(" ORDER BY b.name, a.sdate, a.code");
            string sql = sb.ToString();

			// A null result returns early, leaving the grid bound to the previous table.
			dt = GVar.Db.GetDataTable(sql);
			if (dt == null) return;

			// Reloaded before AddLocalColumns because GetSubName reads m_dtSubCodes.
			LoadAllSubCodes();

			AddLocalColumns(dt);

			// The field must point at the new table before AddRowPrevBalance and RefreshBalance,
			// which work on m_dtTable.
			m_dtTable = dt;

			// 이월 잔액 행 추가
			AddRowPrevBalance();

			// 데이터 열 결합
			dataGrid1.ItemsSource = dt;

			if (dt.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
			}
			else
			{
				var sumCols = new string[] { "income", "outlay" };
				var grpCols = new string[] { "acntname", "sdate" };

				var foldCols = new string[] { "acntname" };

				// 계정별 일계
				if (m_cfgForm.GetValue("계정별입출현황_일계생략", true.ToString()) == false.ToString())
				{
					// Daily subtotals group on account name plus date, and the subtotal label goes
					// into the subname column.
					dataGrid1.AddSubTotalRowMutliIndicate(dt, grpCols, sumCols, Properties.Resources.Str05455,
						"subname");
				}

				// 계정별 월계
				if (m_cfgForm.GetValue("계정별입출현황_월계생략", true.ToString()) == false.ToString())
				{
					// Uses the sdate_month column that the SQL adds under the same setting.
					grpCols = new string[] { "acntname", "sdate_month" };

					dataGrid1.AddSubTotalRowMutliIndicate(dt, grpCols, sumCols, Properties.Resources.Str05540,
						"subname");
				}

				// 계정별 합계
				dataGrid1.AddSubTotalRowSingleIndicate(dt, "acntname", sumCols, Properties.Resources.Str04549);

				// 전체 합계
				dataGrid1.AddGrandTotalSummaryRow(dt, "acntname", sumCols, Properties.Resources.Str04450);
			}

			// Starts at 1 because row 0 is the opening-balance row that seeds the running total.
			RefreshBalance(1);
        }

		private void AddLocalColumns(DataTable _dtTable)
		{
			// Neither column comes from SQL: subname is filled below, and balance is filled later
			// by the opening row and RefreshBalance.
			_dtTable.Columns.Add("subname", typeof(string));
			_dtTable.Columns.Add("balance", typeof(double));

			foreach (DataRow dr in _dtTable.Rows)
			{
				// For example, ctype 1 with subcode 7 is looked up as "1-7".
				dr["subname"] = GetSubName(Convert.ToSByte(dr["ctype"]), (int)dr["subcode"]);
			}

			// Accepting the changes keeps the filled-in names from showing as pending edits.
			_dtTable.AcceptChanges();
		}

		private bool LoadAllSubCodes()
		{
			var sb = new StringBuilder();
			// Card entries get type 1 and a key of '1-' plus their nidx.
			sb.Append("SELECT CONCAT('1-', nidx) AS code, 1 AS type_code, nidx AS subcode, name AS subname, ocode FROM credit_card");
			sb.Append(" UNION ALL ");
			// Bankbook entries get type 2 and show the bank alias, a space and the account name.
			sb.Append("SELECT CONCAT('2-', a.nidx) AS code, 2 AS type_code, a.nidx AS subcode, CONCAT(b.bankalias, ' ', a.name) AS subname, ocode FROM bankbook AS a");
			sb.Append(" INNER JOIN bank AS b ON a.bankcode = b.code");
			sb.Append(" ORDER BY 1, 3");

			// The previous lookup table is disposed because a new one is fetched on every query.
			if (m_dtSubCodes != null) m_dtSubCodes.Dispose();

			m_dtSubCodes = GVar.Db.GetDataTable(sb.ToString());
			if (m_dtSubCodes == null) return false;

			// The primary key on code is what lets GetSubName use Rows.Find.
			GVar.Db.CreateTablePrimaryKey(m_dtSubCodes, new string[] { "code" });

			return true;
		}
		private string GetSubName(sbyte typeCode, int subcode)
		{
			string ret;
			// ctype 0 has no sub-account and gets the same label as pay type 0.
			if (typeCode == 0)
			{
				ret = Properties.Resources.Str00245;
			}
			else
			{
				var code = string.Format("{0}-{1}", typeCode, subcode);
				var drFound = m_dtSubCodes.Rows.Find(code);
				if (drFound == null)
				{
					// An unknown sub-account shows its raw key, e.g. "2-15".
					ret = code;
				}
				else
				{
					ret = drFound["subname"].ToString();
				}
			}
			return ret;
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty for the initial selection, so only later selection changes
			// react.
			if (e.RemovedItems.Count == 0) return;

			var ctype = Convert.ToSByte(cmbCashType.SelectedIndex - 1);
			// Only cash type 2 (bankbook) has its sub-account list rebuilt for the new office.
			if (ctype > 1)
			{
				var ocode = (int)cmbOffice.SelectedValue;
				// A value of 0 or less, such as the top "all" item, falls back to the login
				// office.
				if (ocode <= 0) ocode = GVar.LoginUser.OfficeCode;

				FillComboSubcode(cmbSubcode, ctype, true, ocode);
			}

			btnQuery.RaiseEvent(
				new RoutedEventArgs(Button.ClickEvent));
		}
		private void cmbCashType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

			var ctype = Convert.ToSByte(cmbCashType.SelectedIndex - 1);
			var ocode = (int)cmbOffice.SelectedValue;
			if (ocode <= 0) ocode = GVar.LoginUser.OfficeCode;

			// Rebuilds the sub-account list for any cash type but does not run the query.
			FillComboSubcode(cmbSubcode, ctype, true, ocode);
		}
		private void FillComboSubcode(ComboBox _cmb, sbyte _cashType, bool _includeHidden, int _ocode)
		{
			_cmb.ItemsSource = null;
			_cmb.Items.Clear();

			// Cash type -1 (all) or 0 (general) leaves the combo empty, so SelectedValue is null
			// and AddRowPrevBalance uses subcode 0.
			if (_cashType <= 0) return;

			string fltr = "type_code = " + _cashType.ToString();
			if (_ocode > 0) fltr += " AND ocode = " + _ocode.ToString();

			var rows = m_dtSubCodes.Select(fltr);
			if (rows == null) return;

			var items = new List<KeyValuePair<int, string>>();
			// The first item has key 0 and is selected at index 0, so RefreshSheet's index check
			// adds no sub-account filter for it.
			items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));

			foreach (DataRow dr in rows)
			{
				items.Add(new KeyValuePair<int, string>((int)dr["subcode"], dr["subname"].ToString()));
			}

			_cmb.ItemsSource = items;
			_cmb.SelectedIndex = 0;
		}

		private void fbCashbookAcnt_AfterFind(object sender, bool succ)
		{
			// The query reruns only after the account finder reports a successful match.
			if (succ)
			{
				btnQuery.RaiseEvent(
					new RoutedEventArgs(Button.ClickEvent));
			}
		}

        private void cmbInOutType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial selection and reruns the query for user changes.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(
                    new RoutedEventArgs(Button.ClickEvent));
        }


        private void cmbTransfer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the initial selection and reruns the query for user changes.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(
                    new RoutedEventArgs(Button.ClickEvent));
        }

		// 잔액 행 추가
		private void AddRowPrevBalance()
		{
			// An empty sub-account combo yields subcode 0.
			var subcode = (cmbSubcode.SelectedValue == null) ? 0 : (int)cmbSubcode.SelectedValue;
			// These option flags are read as strings and default to "False" when unset.
			var include수금 = Convert.ToBoolean(m_cfgForm.GetValue("수금포함", "False"));
			var include이월 = 0.0;
			var include수수료 = Convert.ToBoolean(m_cfgForm.GetValue("수수료포함", "False"));
			var excludeCard = Convert.ToBoolean(m_cfgForm.GetValue("카드제외", "False"));
			// The opening balance is computed from the start date and the cash type, sub-account,
			// account and office selections.
			include이월 = CashBookTable.GetBeginningBalance(GVar.Db
				, termDate1.SelectedDate1
				, Convert.ToSByte(cmbCashType.SelectedIndex - 1)
				, subcode
				, fbCashbookAcnt.GetCodeToInt(0)
				, (int)cmbOffice.SelectedValue
				, include수금
                , null, include수수료, excludeCard
			);

			// 첫행 삽입
            DataRow dr = m_dtTable.NewRow();
            // The opening row has code 0 and a fixed label; income and outlay stay null.
            dr["code"] = 0;
            dr["acntname"] = Properties.Resources.Str04009; // "<<이월><<잔액>>";
			dr["balance"] = include이월;
			// Inserted at index 0, where RefreshBalance reads the starting balance.
			m_dtTable.Rows.InsertAt(dr, 0);
		}

		// 잔액 자동 계산
		private void RefreshBalance(int startRowIndex)
		{
			// The running total starts from the previous row, which is the opening row when called
			// with 1.
			double dBalance =
				(double)m_dtTable.Rows[startRowIndex - 1]["balance"];

			double income, outlay;

			// The loop stops before the last row, so that row's balance is never written.
			for (int i = startRowIndex; i < m_dtTable.Rows.Count - 1; i++)
			{
				// Only rows whose issubtotal is "0" change the total; other rows just receive it.
				// For example, 1000 plus income 500 gives 1500, and then outlay 200 gives 1300.
				if (m_dtTable.Rows[i]["issubtotal"].ToString() == "0")
				{
					income = (m_dtTable.Rows[i]["income"] == DBNull.Value) ? 0.0 :
						(double)m_dtTable.Rows[i]["income"];
					outlay = (m_dtTable.Rows[i]["outlay"] == DBNull.Value) ? 0.0 :
						(double)m_dtTable.Rows[i]["outlay"];

					dBalance += income - outlay;
				}

				m_dtTable.Rows[i]["balance"] = dBalance;
				// Accepting each row keeps the computed balances from showing as pending edits.
				m_dtTable.Rows[i].AcceptChanges();
			}
		}

    }
}
