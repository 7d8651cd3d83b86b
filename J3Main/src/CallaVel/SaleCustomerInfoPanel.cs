/*
 * Shows one customer's details, contacts, web links and limit history, and a ledger of that
 * customer's sale or purchase lines and payments with a running balance. The constructor picks the
 * sale or buy tables and balance columns, and every query built later uses them. Choosing a
 * customer, pressing refresh or calling ChangeCustomer clears all controls, reloads the customer
 * record with its link and limit lists, loads contacts only if their tab is showing, and raises
 * the query button to rebuild the ledger. The ledger takes three steps in order: fetch the lines,
 * compute the opening balance, then insert it as a first row and accumulate the balance. Contact
 * edits either go to the database through the contact table object or, for customer code "-1",
 * stay only in the in-memory contact table.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using CallaVel.DbObject;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
	/// <summary>
	/// SaleCustomerInfoPanel.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleCustomerInfoPanel : UserControl
	{
		#region 0. Member Variables
		Window m_owner;
		IConfigManager m_cfgForm;
		IConfigManager m_cfgGrid;
		/// <summary>
		/// Ledger rows from RefreshSheet1_1; RefreshSheet1_3 later inserts the opening-balance row
		/// at index 0, so row count minus one is the number of fetched rows.
		/// </summary>
		DataTable m_dtTable = null;
		/// <summary>
		/// Opening balance set by RefreshSheet1_2 and read by RefreshSheet1_3; 0 when the balance
		/// query returns DBNull.
		/// </summary>
		double m_fPrev = 0;
		/// <summary>
		/// Header, detail and payment table names spliced into every ledger and balance query; set
		/// only in the constructor.
		/// </summary>
		string m_TableName_M = null;
		string m_TableName_D = null;
		string m_TableName2 = null;
		/// <summary>
		/// The first is the current-balance column read in Refresh_CustInfo; the second is the
		/// closing-month balance column summed in RefreshSheet1_2.
		/// </summary>
		string m_sFieldName1 = null;
		string m_sFieldName2 = null;
		/// <summary>
		/// Sum of tot_amt over non-payment ledger rows; reset by InitControlsSale and shown in
		/// label_total.
		/// </summary>
		double m_fSaleTotal = 0;
		BizMode m_BizMode = BizMode.SALE;
		/// <summary>
		/// Supplies the contact key field for GetRowKey and the database delete in DataDelete.
		/// </summary>
		CustomerContactTable m_dbObject2 = null;
		DataTable m_dtTable_CustContact = null;
		DataTable m_dtTable_WebLink = null;
		DataTable m_dtTable_WebLimit = null;
		#endregion

		#region 생성자 및 프로퍼티

		/// <summary>
		/// Defaults to sale mode.
		/// </summary>
		public SaleCustomerInfoPanel() : this(BizMode.SALE) { }

		/// <summary>
		/// Sets up tables and columns for the mode, loads saved user and grid settings, and limits
		/// the customer finder to the login user's office and this mode before building the
		/// controls.
		/// </summary>
		public SaleCustomerInfoPanel(BizMode _bizmode)
		{
			InitializeComponent();

			m_BizMode = _bizmode;
			Name = m_BizMode.ToString();

			// BUY uses buy_m/buy_d/payment with the arrear columns; any other mode falls to the
			// sale tables and receivable columns.
			switch (m_BizMode = _bizmode)
			{
				case BizMode.BUY:
					m_TableName_M = "buy_m";
					m_TableName_D = "buy_d";
					m_TableName2 = "payment";
					m_sFieldName1 = "cur_arrear";
					m_sFieldName2 = "begin_arrear";
					break;
				default:    // SALE
					m_TableName_M = "sale_m";
					m_TableName_D = "sale_d";
					m_TableName2 = "receive";
					m_sFieldName1 = "cur_recvbl";
					m_sFieldName2 = "begin_recvbl";
					break;
			}

			m_cfgForm = GMod.GetUserConfig(GetType().Name);
			// The grid config is keyed by the form config's ID, so the form config must be loaded
			// first.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			var param = new CustomersFindWindow.Params("");
			param.Ocode = GVar.LoginUser.OfficeCode;
			param.BizMode = _bizmode;
			this.fbCustomer.Parms = param;

			m_dbObject2 = new CustomerContactTable(GVar.Db);

			// Runs last because InitSpread binds the grids to m_cfgGrid and the group-by index
			// comes from m_cfgForm.
			InitControls();
		}
		#endregion

		#region 1. UserControl Event Handler
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Removing the Loaded handlers means the owner window is captured once, on the first
			// load, even if the control is loaded again.
			ControlsUtil.RemoveRoutedEventHandlers(this, UserControl.LoadedEvent);
			m_owner = Window.GetWindow(this);
		}
		#endregion

		#region 6. Functions - 초기화
		private bool InitControls()
		{
			InitSpread();

			// Default range starts 30 days before today.
			dtpDate.SelectedDate1 = DateTime.Today.AddDays(-30);
			// Restores the saved group-by choice; the resulting change carries no removed item, so
			// cmbGroupBy_SelectionChanged does not save it again or query.
			cmbGroupBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("집계구분", "0"));

			// Only labels with a configured caption can widen the column. For example, widths 80
			// and 100 make every one of the eight labels 100 wide; if none exceeds the first
			// label's width, nothing is resized.
			double max1 = lblUserDefine1.Width;
			double wid = max1;
			for (int i = 1; i <= 8; i++)
			{
				var lbl = (Label)FindName("lblUserDefine" + i);
				string name = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
				if (name != string.Empty)
				{
					lbl.Content = name + ":";
					if (wid < lbl.Width)
					{
						wid = lbl.Width;
					}
				}
			}
			if (wid > max1)
			{
				for (int i = 1; i <= 8; i++)
				{
					((Label)FindName("lblUserDefine" + i)).Width = wid;
				}
			}

			// With the web-link add-on, extra fields 9 to 16 and the eight charge labels are
			// shown, using default captions where nothing is configured.
			if (GVar.ConfigDB.AddonWeblink)
			{
				for (int i = 9; i <= 16; i++)
				{
					var panel = (DockPanel)FindName("panelUserDefine" + i);
					var lbl = (Label)FindName("lblUserDefine" + i);
					string name = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, i + "항목");
					lbl.Content = name + ":";
					panel.Visibility = Visibility.Visible;
				}
				for (int i = 1; i <= 8; i++)
				{
					var lbl = (Label)FindName("lblWlCharge" + i);
					string name = GVar.ConfigDB.GetValue("거래처담당자명칭_" + i, "담당자" + i);
					lbl.Content = name + ":";
				}
				grpChargeInfo.Visibility = Visibility.Visible;
			}
			return true;
		}

		private void InitSpread()
		{
			#region - 매출상세내역
			// Each grid is styled with the shared grid config, and DockPanel_Unloaded saves its
			// layout back.
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

			// Number formats follow the configured decimal places for quantity, price and amount.
			dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("remainAmount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			txtLimitAmt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
			#endregion

			#region - DataGrid 2
			dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
			#endregion

			#region - 거래처 Web URL 목록
			dataGrid_Web.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
			#endregion

			#region - 거래처 한도관리 목록
			dataGrid_Web_L.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
			#endregion
		}
		#endregion

		#region 7. Functions - Events
		/// <summary>
		/// Saves the column layouts of all four grids when the panel goes away.
		/// </summary>
		private void DockPanel_Unloaded(object sender, RoutedEventArgs e)
		{
			dataGrid1.MjSaveLayout();
			dataGrid2.MjSaveLayout();
			dataGrid_Web.MjSaveLayout();
			dataGrid_Web_L.MjSaveLayout();
		}

		private void btnRefresh_Click(object sender, RoutedEventArgs e)
		{
			// Controls are cleared first, so an empty or unknown customer still leaves a blank
			// panel.
			InitControlsAll();
			if (fbCustomer.Code != string.Empty)
			{
				Refresh_CustInfo();
				// Contacts load only when their tab (index 1) is showing; tabMain_SelectionChanged
				// loads them on demand otherwise.
				if (tabMain.SelectedIndex == 1)
				{
					Refresh_CustContact();
				}
				// Raising the click runs btnQuery_Click, which rebuilds the ledger for the new
				// customer.
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}

		/// <summary>
		/// Loading is skipped when the code matches the current one; otherwise the finder is set
		/// and the same path as a finder search runs.
		/// </summary>
		public void ChangeCustomer(string customerCode, string customerName)
		{
			if (customerCode == fbCustomer.Code)
			{
				return;
			}
			fbCustomer.SetTextCode(customerCode, customerName);
			lblCustomerName.Content = customerName;
			fbCustomer_AfterFind(fbCustomer, true);
		}

		public void Clear()
		{
			fbCustomer.ClearTextAndCode();
			lblCustomerName.Content = string.Empty;
			InitControlsAll();
		}

		private void fbCustomer_AfterFind(object sender, bool succ)
		{
			InitControlsAll();
			if (fbCustomer.Code != string.Empty)
			{
				Refresh_CustInfo();
				if (tabMain.SelectedIndex == 1)
				{
					Refresh_CustContact();
				}
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}
		/// <summary>
		/// Clears every display, drops the web link and limit tables, and unbinds the contact grid
		/// so the next visit to the contacts tab reloads it.
		/// </summary>
		private void InitControlsAll()
		{
			txtLinkYn.Clear();
			txtLoginId.Clear();
			txtLimitAmt.Clear();
			txtAccess_path.Clear();
			txtMemo.Clear();
			txtCate1.Clear();
			txtCate2.Clear();
			txtCate3.Clear();
			txtCharge2.Clear();
			txtRemarks.Clear();
			InitControlsSale();

			m_dtTable_WebLink = null;
			if (dataGrid_Web.ItemsSource != null)
			{
				dataGrid_Web.ItemsSource = null;
			}
			m_dtTable_WebLimit = null;
			if (dataGrid_Web_L.ItemsSource != null)
			{
				dataGrid_Web_L.ItemsSource = null;
			}
			if (dataGrid2.ItemsSource != null)
			{
				dataGrid2.ItemsSource = null;
			}

			txtUserDefine1.Clear();
			txtUserDefine2.Clear();
			txtUserDefine3.Clear();
			txtUserDefine4.Clear();
			txtUserDefine5.Clear();
			txtUserDefine6.Clear();
			txtUserDefine7.Clear();
			txtUserDefine8.Clear();

			// Fields 9 to 16 and the charge boxes are cleared only when the web-link add-on shows
			// them.
			if (GVar.ConfigDB.AddonWeblink)
			{
				txtUserDefine9.Clear();
				txtUserDefine10.Clear();
				txtUserDefine11.Clear();
				txtUserDefine12.Clear();
				txtUserDefine13.Clear();
				txtUserDefine14.Clear();
				txtUserDefine15.Clear();
				txtUserDefine16.Clear();
				txtMainChargeName.Clear();
				txtSubChargeName.Clear();
				txtWlCharge1.Clear();
				txtWlCharge2.Clear();
				txtWlCharge3.Clear();
				txtWlCharge4.Clear();
				txtWlCharge5.Clear();
				txtWlCharge6.Clear();
				txtWlCharge7.Clear();
				txtWlCharge8.Clear();
			}
		}

		private void InitControlsSale()
		{
			label_count.Content = string.Empty;
			label_total.Content = string.Empty;
			m_fSaleTotal = 0;
			if (dataGrid1.ItemsSource != null)
			{
				dataGrid1.ItemsSource = null;
			}
		}

		/// <summary>
		/// An empty RemovedItems marks the initial selection, which is ignored; contacts are
		/// fetched only when tab 1 opens with the grid unbound.
		/// </summary>
		private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			if (tabMain.SelectedIndex == 1 && dataGrid2.ItemsSource == null)
			{
				Refresh_CustContact();
			}
		}

		/// <summary>
		/// Builds one query for the customer. The INNER JOINs on categories and charge_code2 mean a
		/// customer without matching rows returns nothing and the fields stay as cleared. The
		/// add-on branches add columns and LEFT JOINs so missing charge employees still give a row.
		/// </summary>
		private void Refresh_CustInfo()
		{
			if (fbCustomer.Code == string.Empty)
			{
				return;
			}
			string sql = string.Empty;
			sql = "SELECT c.code, c.comp_sn, c.login_id, c.limit_amt, c.telno, c.memo, TRIM(CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d)) AS address";
			sql += ", user_define1, user_define2, user_define3, user_define4, user_define5, user_define6, user_define7, user_define8";
			sql += ", " + m_sFieldName1 + " as cur_balance";
			sql += ", cc.name AS cate_name, cc2.name AS cate_name2, cc3.name AS cate_name3, e.name AS charge_name2, c.remarks";
			sql += ", c.access_path";
			if (GVar.ConfigDB.AddonWeblink)
			{
				sql += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
				sql += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
				sql += ", ec.name AS charge_name";
				sql += ", wc1.name AS wlcharge_name1, wc2.name AS wlcharge_name2";
				sql += ", wc3.name AS wlcharge_name3, wc4.name AS wlcharge_name4";
				sql += ", wc5.name AS wlcharge_name5, wc6.name AS wlcharge_name6";
				sql += ", wc7.name AS wlcharge_name7, wc8.name AS wlcharge_name8";
			}
			if (GVar.ConfigDB.AddonHanForYu)
			{
				sql += ", c.han_deposit_amt";
			}
			sql += " FROM customers c";
			sql += " INNER JOIN customer_category AS cc ON c.cust_cate_code = cc.code";
			sql += " INNER JOIN customer_category2 AS cc2 ON c.cust_cate2_code = cc2.code";
			sql += " INNER JOIN customer_category3 as cc3 ON c.cust_cate3_code = cc3.code";
			sql += " INNER JOIN employees e ON c.charge_code2 = e.code";
			if (GVar.ConfigDB.AddonWeblink)
			{
				sql += " LEFT JOIN employees AS ec ON c.charge_code = ec.code";
				sql += " LEFT JOIN employees AS wc1 ON c.wlcharge_code1 = wc1.code";
				sql += " LEFT JOIN employees AS wc2 ON c.wlcharge_code2 = wc2.code";
				sql += " LEFT JOIN employees AS wc3 ON c.wlcharge_code3 = wc3.code";
				sql += " LEFT JOIN employees AS wc4 ON c.wlcharge_code4 = wc4.code";
				sql += " LEFT JOIN employees AS wc5 ON c.wlcharge_code5 = wc5.code";
				sql += " LEFT JOIN employees AS wc6 ON c.wlcharge_code6 = wc6.code";
				sql += " LEFT JOIN employees AS wc7 ON c.wlcharge_code7 = wc7.code";
				sql += " LEFT JOIN employees AS wc8 ON c.wlcharge_code8 = wc8.code";
			}
			// SqlNumber turns a non-numeric code into NULL, and "= NULL" matches no row.
			sql += " WHERE c.code = " + SqlNumber(fbCustomer.Code);

			DataRow drow = GVar.Db.GetDataRow(sql);
			if (drow != null)
			{
				// A DBNull column gives an empty string through ToString.
				txtLoginId.Text = drow["login_id"].ToString();
				txtLimitAmt.Text = drow["limit_amt"].ToString();
				txtAccess_path.Text = drow["access_path"].ToString();
				txtMemo.Text = drow["memo"].ToString();
				txtCate1.Text = drow["cate_name"].ToString();
				txtCate2.Text = drow["cate_name2"].ToString();
				txtCate3.Text = drow["cate_name3"].ToString();
				txtCharge2.Text = drow["charge_name2"].ToString();
				txtRemarks.Text = drow["remarks"].ToString();

				txtUserDefine1.Text = drow["user_define1"].ToString();
				txtUserDefine2.Text = drow["user_define2"].ToString();
				txtUserDefine3.Text = drow["user_define3"].ToString();
				txtUserDefine4.Text = drow["user_define4"].ToString();
				txtUserDefine5.Text = drow["user_define5"].ToString();
				txtUserDefine6.Text = drow["user_define6"].ToString();
				txtUserDefine7.Text = drow["user_define7"].ToString();
				txtUserDefine8.Text = drow["user_define8"].ToString();

				if (GVar.ConfigDB.AddonWeblink)
				{
					txtUserDefine9.Text = drow["user_define9"].ToString();
					txtUserDefine10.Text = drow["user_define10"].ToString();
					txtUserDefine11.Text = drow["user_define11"].ToString();
					txtUserDefine12.Text = drow["user_define12"].ToString();
					txtUserDefine13.Text = drow["user_define13"].ToString();
					txtUserDefine14.Text = drow["user_define14"].ToString();
					txtUserDefine15.Text = drow["user_define15"].ToString();
					txtUserDefine16.Text = drow["user_define16"].ToString();
					txtMainChargeName.Text = drow["charge_name"].ToString();
					txtSubChargeName.Text = drow["charge_name2"].ToString();
					txtWlCharge1.Text = drow["wlcharge_name1"].ToString();
					txtWlCharge2.Text = drow["wlcharge_name2"].ToString();
					txtWlCharge3.Text = drow["wlcharge_name3"].ToString();
					txtWlCharge4.Text = drow["wlcharge_name4"].ToString();
					txtWlCharge5.Text = drow["wlcharge_name5"].ToString();
					txtWlCharge6.Text = drow["wlcharge_name6"].ToString();
					txtWlCharge7.Text = drow["wlcharge_name7"].ToString();
					txtWlCharge8.Text = drow["wlcharge_name8"].ToString();
				}
				// The row's table is disposed once its values have been copied into the text
				// boxes.
				drow.Table.Dispose();
			}

			//▶ 웹링크에서 조회하여 리스트에 보여줌
			LoadWebLinkTable();

			//▶ 웹한도에서 조회하여 리스트에 보여줌
			LoadWebLimitTable();
		}
		#endregion

		#region 7. Functions - 거래처 정보 - 기초정보

		private void btnEditMemo_Click(object sender, RoutedEventArgs e)
		{
			if (fbCustomer.Code == string.Empty)
			{
				return;
			}

			// Opens the customer edit dialog with focus on the memo; the details are reread only
			// when it returns true.
			var win = new CustomersSaveWindow(SaveMode.EDIT, false);
			win.Code = fbCustomer.Code;
			win.Owner = m_owner;
			win.BizType = m_BizMode;
			win.IsSetMemoFocus = true;		// 메모로 포커스 이동
			bool? dlgRet = win.ShowDialog();
			if (dlgRet == true)
			{
				Refresh_CustInfo();
			}
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// Only absolute http or https addresses are handed to the shell; Handled stops the
			// hyperlink's own navigation.
			if (e.Uri != null && e.Uri.IsAbsoluteUri && (e.Uri.Scheme == Uri.UriSchemeHttp || e.Uri.Scheme == Uri.UriSchemeHttps))
			{
				Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			}
			else
			{
				MessageBox.Show("유효한 url주소가 아닙니다.", "확인");
			}
			e.Handled = true;
		}
		#endregion

		#region 7 Functions-일별매출현황

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			// A warning is shown when no customer is chosen.
			if (fbCustomer.Code == string.Empty)
			{
				MsgBox.ShowExclamation(Properties.Resources.Str04110, "");
				return;
			}
			RefreshSheet1();
		}

		private void cmbGroupBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			// Persists the new group-by index, then reruns the ledger query.
			m_cfgForm.SetValue("집계구분", cmbGroupBy.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// The order matters: RefreshSheet1_1 fills m_dtTable, RefreshSheet1_2 sets m_fPrev, and
		/// RefreshSheet1_3 needs both. The balance window runs from the first day of the last
		/// closing month to the day before the range start.
		/// </summary>
		private void RefreshSheet1()
		{
			InitControlsSale();

			this.Cursor = Cursors.Wait;

			string sWhere = string.Empty;
			//▶ 시작일자 이전 마감기준월
			string sPrevDateFrom = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1) + "-01";
			// A closing month of "0000-00" (none found) gives an invalid date, so the window
			// starts at "0000-01-01" to cover all earlier history.
			if (sPrevDateFrom == "0000-00-01")
			{
				sPrevDateFrom = "0000-01-01";
			}

			string sPrevDateTo = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

			if (fbCustomer.Code != string.Empty)
			{
				sWhere = " AND a.ccode = " + SqlNumber(fbCustomer.Code);
			}
			
			RefreshSheet1_1(sWhere, sPrevDateFrom);
			RefreshSheet1_2(sWhere, sPrevDateFrom, sPrevDateTo);	// 이월잔액

			this.Cursor = Cursors.Arrow;

			dataGrid1.ItemsSource = m_dtTable;
			RefreshSheet1_3(m_dtTable);

			// Counts and totals are shown only when at least one fetched row exists besides the
			// inserted opening row.
			if (m_dtTable.Rows.Count > 1)
			{
				label_count.Content = m_dtTable.Rows.Count - 1;
				label_total.Content = string.Format("{0:##,##0}", m_fSaleTotal);
			}

			// Focus goes to the last row, where the final balance is.
			dataview1.MoveLastRow();
		}

		/// <summary>
		/// Unions document lines (data_type 0) with payment rows (data_type 1) in the date range.
		/// Index 0 lists each detail line; 1 groups by day; any other index groups by month with
		/// MySQL DATE_FORMAT. Payments are grouped per deal type and period.
		/// </summary>
		private void RefreshSheet1_1(string _sWHERE, string _sPrevDateFrom)
		{
			string sql = string.Empty;
			string title1;
			string sSelDate = string.Empty;

			if (m_BizMode == BizMode.SALE)
				title1 = Properties.Resources.Str00803;
			else
				title1 = Properties.Resources.Str00804;

			sql = " SELECT 0 AS data_type";

			if (cmbGroupBy.SelectedIndex == 0)
			{
				sql += ", a.dealdate, a.midx, b.seq";
				sql += ", CASE b.pnorm WHEN '' THEN b.pname ELSE CONCAT(b.pname, ' (', b.pnorm, ')') END AS pname";
				sql += ", b.tot_amt, b.qty, b.price, b.remarks";
			}
			else
			{
				if (cmbGroupBy.SelectedIndex == 1)
				{
					sSelDate = "a.dealdate";
				}
				else
				{
					sSelDate = "DATE_FORMAT(a.dealdate, '%Y-%m')";
				}

				// Grouped rows use 0 for the ids and price and a fixed product label so the column
				// list matches the payment branch position by position, which UNION ALL requires.
				sql += "," + sSelDate + " AS dealdate, 0 AS midx, 0 AS seq";
				sql += ", '전체' AS pname";
				sql += ", SUM(b.tot_amt) AS tot_amt, SUM(b.qty) AS qty, 0 AS price, '' AS remarks";
			}

			sql += ", 0 AS remainAmount ";
			/***************************************
			' 매출일 경우
			' buy_m/sale_m : ccode, dealdate, tot_amt, vat_amt
			' buy_d/sale_d : tot_amt, qty, price, remarks
			' payment/receive : dealtype, total, remarks
			' 구매/매출일 경우
			' buy_m/sale_m : ccode, dealdate, tot_amt, vat_amt
			' buy_d/sale_d : tot_amt, qty, price, remarks
			' payment/receive : dealtype, total, remarks
			'****************************************/

			sql += " FROM " + m_TableName_M + " as a";
			sql += " INNER JOIN " + m_TableName_D + " as b on a.midx = b.midx";
			sql += String.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
			sql += _sWHERE;
			if (cmbGroupBy.SelectedIndex > 0)
			{
				sql = sql + " GROUP BY " + sSelDate;
			}
			sql += " UNION ALL";
			sql += " SELECT 1 AS data_type";
			if (cmbGroupBy.SelectedIndex == 0)
			{
				sql += ", a.dealdate, a.nidx, 0 seq";
				// Payment rows are labelled with the mode's title and the deal-type name from
				// code_dictionary category 6.
				sql += ", CONCAT('" + title1 + "','(', b.name, ')') AS pname";
				sql += ", a.total AS tot_amt";
			}
			else
			{
				sql += "," + sSelDate + " AS dealdate, 0 AS nidx, 0 AS seq";
				sql += ", CONCAT('" + title1 + "','(', b.name, ')') AS pname";
				sql += ", SUM(a.total) AS tot_amt";
			}
			sql += ", 0 AS qty, 0 AS price, a.remarks";
			sql += ", 0 AS remainAmount ";

			sql += " FROM " + m_TableName2 + " as a";
			sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as b on (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ")";
			sql += String.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
			sql += _sWHERE;
			if (cmbGroupBy.SelectedIndex > 0)
			{
				sql = sql + " GROUP BY a.dealtype, " + sSelDate;
			}
			// Ordering by date, then data_type, puts same-day document lines before payments and
			// keeps the running balance in that order.
			sql += " ORDER BY 2, 1, 3, 4";

			m_dtTable = GVar.Db.GetDataTable(sql, true, false);
		}

		/// <summary>
		/// Opening balance is the closing-month balance plus document totals minus payments over
		/// the window before the range start. For example, 1000 carried plus 500 of sales minus 300
		/// received gives 1200.
		/// </summary>
		private void RefreshSheet1_2(string _sWHERE, string _sDateFrom, string _sDateTo)
		{
			string sql = string.Empty;

			//▶ 마지막 마감정보에서 이월잔액 가져오기
			string begin_month = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1);
			// "YYYY-MM" becomes a YYYYMM number for yyyymm; with no closing month, 0 is used.
			if (begin_month != "0000-00")
			{
				begin_month = begin_month.Replace("-", "");
			}
			else
			{
				begin_month = "0";
			}

			sql = " SELECT SUM(a.sumtot) as sumtot FROM (";
			//'-- 마감월
			sql = sql + " SELECT a." + m_sFieldName2 + " AS sumtot";
			sql += " FROM customer_begin_balance as a";
			sql = sql + " WHERE a.yyyymm = " + begin_month;
			sql += _sWHERE;
			sql += " UNION ALL";
			//'-- 매출/매입
			sql += " SELECT SUM(b.tot_amt) as sumtot";
			sql = sql + " FROM " + m_TableName_M + " as a";
			sql = sql + " INNER JOIN " + m_TableName_D + " as b on a.midx = b.midx";
			sql += String.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
			sql += _sWHERE;
			sql += " UNION ALL";
			//'-- 입금/수금
			sql += " SELECT SUM(a.total) * -1 as sumtot";
			sql = sql + " FROM " + m_TableName2 + " as a";
			sql += String.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
			sql += _sWHERE;
			sql += ") AS a";

			object obj = GVar.Db.ExecuteScalarObject(sql);
			// DBNull arrives only when all three parts are null, and is treated as zero.
			if (obj == DBNull.Value)
			{
				m_fPrev = 0;
				return;
			}
			m_fPrev = System.Convert.ToDouble(obj);
		}

		/// <summary>
		/// Inserts the opening row at index 0, then walks the rows in query order. Rows other than
		/// data_type 1 add to the balance and the total; data_type 1 subtracts. Example: opening
		/// 1200, a sale of 500, then a receipt of 300 give balances 1700 and 1400, with a total of
		/// 500.
		/// </summary>
		private void RefreshSheet1_3(DataTable _table)
		{
			double prev = 0;
			// The grid update is suspended while rows are inserted and rewritten.
			dataGrid1.BeginDataUpdate();

			DataRow newRow = _table.NewRow();
			newRow["pname"] = Properties.Resources.Str05438;
			newRow["remainAmount"] = m_fPrev;
			prev = m_fPrev;
			_table.Rows.InsertAt(newRow, 0);

			for (int i = 1; i < _table.Rows.Count; i++)
			{
				double dbAmt = Convert.ToDouble(_table.Rows[i]["tot_amt"]);
				if (GMod.ConvertToInt(_table.Rows[i]["data_type"]) != 1)
				{
					prev = prev + dbAmt;
					m_fSaleTotal = m_fSaleTotal + dbAmt;
				}
				else
				{
					prev = prev - dbAmt;
				}
				_table.Rows[i]["remainAmount"] = prev;
			}
			dataGrid1.EndDataUpdate();
		}
		#endregion
		#region 7. Functions - 추가 연락처

		/// <summary>
		/// Reloads every contact of the customer ordered by seq, disposes the previous table, and
		/// keys the new table on seq so single-row refreshes and deletes can find rows.
		/// </summary>
		private void Refresh_CustContact()
		{
			if (fbCustomer.Code == string.Empty)
			{
				return;
			}
			string sSql = string.Empty;
			sSql = GetSelectSql();
			sSql += String.Format(" WHERE ccode = {0} ", SqlNumber(fbCustomer.Code));
			sSql += " ORDER BY a.seq ";
			
			if (m_dtTable_CustContact != null)
			{
				m_dtTable_CustContact.Dispose();
			}
			m_dtTable_CustContact = GVar.Db.GetDataTable(sSql, true, false);

			GVar.Db.CreateTablePrimaryKey(m_dtTable_CustContact, new string[] { "seq" });

			dataGrid2.ItemsSource = m_dtTable_CustContact;
		}

		private void dataview2_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}
			// A left double-click acts like the edit button.
			ControlsUtil.PerformClick(btnEdit_Cust_contact);
		}

		private void btnAdd_Cust_contact_Click(object sender, RoutedEventArgs e)
		{
			DataAdd();
		}

		private void btnEdit_Cust_contact_Click(object sender, RoutedEventArgs e)
		{
			DataEdit();
		}

		private void btnDel_Cust_contact_Click(object sender, RoutedEventArgs e)
		{
			DataDelete();
		}

		/// <summary>
		/// After the add dialog returns true, only the new row, found by the dialog's Seq, is read
		/// and appended.
		/// </summary>
		private void DataAdd()
		{
			var win = new CustomerContactSaveWindow(SaveMode.ADDNEW);
			win.Owner = m_owner;
			win.Ccode = fbCustomer.Code;
			win.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
			win.CallHandlerNocode = new SaveNoCodeDelegate(CallHandlerNocode);
			win.contactSaveMode = CustomerContactSaveWindow.SaveType.NOMAL_MODE;
			bool? dlgRet = win.ShowDialog();
			if (dlgRet == null || dlgRet != true)
			{
				return;
			}
			// 추가시 마지막 추가 번호
			string sKey = win.Seq;
			Refresh_CustContactRow(sKey, SaveMode.ADDNEW);
		}

		/// <summary>
		/// Customer code "-1" makes the dialog edit the in-memory contact table and report back
		/// through CallHandlerNocode; otherwise the edited row is reread from the database by its
		/// key.
		/// </summary>
		private void DataEdit()
		{
			// 선택된 행 번호
			string sKey = GetRowKey(dataGrid2.View.FocusedRowHandle);
			if (sKey == null)
			{
				System.Windows.MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
				return;
			}

			var win = new CustomerContactSaveWindow(SaveMode.EDIT);
			win.Owner = Window.GetWindow(this);

			if (fbCustomer.Code == "-1")
			{
				win.m_dtTable = m_dtTable_CustContact;
				win.CallHandlerNocode = new SaveNoCodeDelegate(CallHandlerNocode);
				win.contactSaveMode = CustomerContactSaveWindow.SaveType.NEW_UPDATEMODE;
			}
			win.Ccode = fbCustomer.Code;
			win.Seq = sKey;

			bool? dlgRet = win.ShowDialog();
			if (dlgRet == true)
			{
				Refresh_CustContactRow(sKey, SaveMode.EDIT);
			}
		}

		/// <summary>
		/// Asks for confirmation. For real customers the database delete runs first and a failure
		/// stops everything; the in-memory row is removed in both cases.
		/// </summary>
		private void DataDelete()
		{
			// 선택된 행 번호
			string sKey = GetRowKey(dataGrid2.View.FocusedRowHandle);
			if (sKey == null)
			{
				System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
				return;
			}

			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05225, false) == MessageBoxResult.No)
			{
				return;
			}
			if (fbCustomer.Code != "-1")
			{
				if (m_dbObject2.DeleteRow(fbCustomer.Code, sKey, true) == false) return;
			}

			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, m_owner, false, 1000);
			GVar.Db.DataRowDelete(m_dtTable_CustContact, sKey);
			dataGrid2.View.Focus();
		}

		/// <summary>
		/// Index 가 0 이 아니면 pk를 리턴
		/// </summary>
		/// <returns>선택된 Row의 KeyValue 리턴</returns>
		private string GetRowKey(int _rowHandle)
		{
			// A negative handle means no data row has focus.
			if (_rowHandle < 0)
			{
				return null;
			}
			return (dataGrid2.GetRow(_rowHandle) as DataRowView).Row[m_dbObject2.KeyField].ToString();
		}

		/// <summary>
		/// Used as the add dialog's callback to append the saved row.
		/// </summary>
		private void SaveWindowHandler(string _code, SaveMode _saveMode)
		{
			Refresh_CustContactRow(_code, SaveMode.ADDNEW);
		}

		// DB에 저장하지 않고 Main에 반영 한다
		private void CallHandlerNocode(DataRow _datarowNocde, string _seq)
		{
			// Renumbers seq as 1..n in table order; a row passed with seq "-1" is then appended as
			// n+1. With three rows, they become 1, 2, 3 and the new row gets 4.
			for (int i = 0; i < m_dtTable_CustContact.Rows.Count; i++)
			{
				m_dtTable_CustContact.Rows[i]["seq"] = (i + 1).ToString();
			}

			if (_seq == "-1")
			{
				_datarowNocde["seq"] = (m_dtTable_CustContact.Rows.Count + 1);
				m_dtTable_CustContact.ImportRow(_datarowNocde);
			}
			dataGrid2.ItemsSource = m_dtTable_CustContact;
		}

		private string GetSelectSql()
		{
			string sql = string.Empty +
					"SELECT a.*";

			sql += " FROM customer_contact AS a ";

			return sql;
		}

		// 숫자 키 값을 SQL 리터럴로 변환 (숫자가 아니면 NULL)
		private static string SqlNumber(string _value)
		{
			// NumberStyles.Integer allows surrounding whitespace and a leading sign, so " 0012"
			// gives "12" while "12a" gives "NULL".
			long number;
			if (long.TryParse(_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return number.ToString(CultureInfo.InvariantCulture);
			}
			return "NULL";
		}

		/// <summary>
		/// 입력/수정후 해당 Row만 읽어 수정
		/// </summary>
		/// <param name="_savemode">입력/수정 모드</param>
		private void Refresh_CustContactRow(string _seq, SaveMode _savemode)
		{
			// Both values go through SqlNumber, so an unparsable code or seq matches no row and
			// the method returns without changes.
			string sSql = String.Format("{0} WHERE a.ccode = {1} AND a.seq = {2}",
				GetSelectSql(), SqlNumber(fbCustomer.Code), SqlNumber(_seq));

			DataRow dataRow = GVar.Db.GetDataRow(sSql);
			if (dataRow == null)
			{
				return;
			}

			switch (_savemode)
			{
				case SaveMode.ADDNEW:
					{
						// An added row is appended and selected as the last list item.
						m_dtTable_CustContact.ImportRow(dataRow);
						dataGrid2.SelectedItem = dataGrid2.GetRowByListIndex(m_dtTable_CustContact.Rows.Count - 1);
					}
					break;
				case SaveMode.EDIT:
					{
						// An edited row is written over the in-memory copy by
						// GVar.Db.DataRowOverwrite.
						GVar.Db.DataRowOverwrite(dataRow, m_dtTable_CustContact);
					}
					break;
			}
		}

		#endregion

		//-------#6631 거래처 웹링크 추가-----------------------------
		#region 7. Functions - 거래처 웹링크 추가
		private void LoadWebLinkTable()
		{
			// Loads the customer's web links ordered by seq, replacing and disposing the previous
			// table.
			string sql = "SELECT";

			sql += " a.ccode, a.seq, a.link_nm, a.link_url,";
			sql += " a.data_created, a.data_creator,";
			sql += " a.data_updated, a.data_updater";

			sql += " FROM customer_link AS a";
			sql += " WHERE";
			sql += " a.ccode = " + SqlNumber(fbCustomer.Code);

			sql += " ORDER BY a.seq";

			if (m_dtTable_WebLink != null)
			{
				m_dtTable_WebLink.Dispose();
			}
			m_dtTable_WebLink = GVar.Db.GetDataTable(sql, true, false);

			GVar.Db.CreateTablePrimaryKey(m_dtTable_WebLink, new string[] { "seq" });

			dataGrid_Web.ItemsSource = m_dtTable_WebLink;

			// txtLinkYn shows "O" when at least one link exists, and "X" when there are none or no
			// table.
			if (m_dtTable_WebLink == null)
			{
				txtLinkYn.Text = "X";
				return;
			}

			if (m_dtTable_WebLink.Rows.Count > 0)
			{
				txtLinkYn.Text = "O";
			}
			else
			{
				txtLinkYn.Text = "X";
			}
		}

		//링크누르면 거래처정보 웹링크가 출력되고 출력된 url을 볼 수 있게 한다.
		private void tableView_Web_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			// 선택된 Row 번호
			if (dataGrid_Web.View.FocusedRowHandle < 0)
			{
				return;
			}
			var url = dataGrid_Web.GetRow(dataGrid_Web.View.FocusedRowHandle) as System.Data.DataRowView;
			// Blank URLs are ignored; others open only when they parse as absolute http or https.
			string url2 = url.Row["link_url"].ToString().Trim();

			if (url2 != "")
			{
				Uri uriResult;
				if (Uri.TryCreate(url2, UriKind.Absolute, out uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps))
				{
					Process.Start(url2);
				}
				else
				{
					MessageBox.Show("유효한 url주소가 아닙니다.", "확인");
				}
			}
		}

		/// <summary>
		/// The INNER JOIN leaves out limit rows whose charge_code has no employee; the newest limit
		/// dates come first, ties ordered by seq.
		/// </summary>
		private void LoadWebLimitTable()
		{
			string sql = "SELECT";

			sql += " a.ccode, a.seq, a.limitdate, a.charge_code,";
			sql += " e.name AS charge_name, a.remarks,";
			sql += " a.data_created, a.data_creator,";
			sql += " a.data_updated, a.data_updater";

			sql += " FROM";
			sql += " customer_limit AS a";
			sql += " INNER JOIN employees AS e ON a.charge_code = e.code";

			sql += " WHERE";
			sql += " a.ccode = " + SqlNumber(fbCustomer.Code);

			sql += " ORDER BY a.limitdate desc, a.seq";

			if (m_dtTable_WebLimit != null)
			{
				m_dtTable_WebLimit.Dispose();
			}
			m_dtTable_WebLimit = GVar.Db.GetDataTable(sql, true, false);

			// Keyed on seq, as the other grid tables are.
			GVar.Db.CreateTablePrimaryKey(m_dtTable_WebLimit, new string[] { "seq" });

			dataGrid_Web_L.ItemsSource = m_dtTable_WebLimit;
		}

		#endregion
	}
}
