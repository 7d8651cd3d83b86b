/*
 * Lists receipt slips (SALE, table receive) or payment slips (BUY, table payment) in one MDI child
 * view, with the table and settings chosen by BizMode in the constructor. Window_Loaded fills the
 * filter controls and grid columns, and Window_ContentRendered checks view rights and runs the
 * first query. btnQuery_Click joins GetSqlSelect with a WHERE built from the filters and binds the
 * result as m_dtTable, which later steps patch in place instead of requerying. Save windows report
 * back an nidx through callbacks so RefreshSheetRow can reload one row. Deletes restore customer
 * balances and points first, and offset slips (dealtype 4) are removed as a receive/payment pair.
 */
#region Using Directives

using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking.Base;

#endregion

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class RecvPayManageUC : MdiChildCommon
	{
		#region 모듈 변수 선언

		/// <summary>
		/// Used for logging and deleting slips, and as the source of KeyField, which GetRowKey
		/// reads from grid rows.
		/// </summary>
		private RecvPayTable	m_dbObject;			// 데이터베이스 테이블 제어 객체
		/// <summary>
		/// Result of the last load and the grid's ItemsSource. It is disposed and replaced on each
		/// full query, and patched in place by RefreshSheetRow, the delete paths, the duplicate
		/// check and the accounting step.
		/// </summary>
		private DataTable		m_dtTable;			// 실제 데이터베이스에서 가져온 데이터
		private IConfigManager	m_cfgForm;			// 폼 설정 객체
		private IConfigManager	m_cfgGrid;			// 그리드 설정 객체

		/// <summary>
		/// Row count of all of MainTable, from GetRowCount with an empty condition in
		/// Window_ContentRendered, and -1 until then. Single-row adds raise it by one and deletes
		/// lower it by one, so it is kept in step without recounting.
		/// </summary>
		private int				m_countAll = -1;	// 사용하지 않는 데이터의 개수를 포함한 총 데이터 개수 (데이터가 실제 없을수도 있음 -1)

		/// <summary>
		/// Holds the free-text search fields and their last selection. Its SQL fragment is added to
		/// the WHERE in btnQuery_Click and RefreshBridgeSheetRow.
		/// </summary>
		private FindSetupWindow m_FindSetupWindow;	// 검색 설정 윈도우

		private BizMode m_BizMode;					// 업무 구분

		/// <summary>
		/// Customer code to preselect when the view opens. -1 means none and skips the lookup in
		/// Window_ContentRendered.
		/// </summary>
		private int m_iCcode;
		/// <summary>
		/// When true, Window_ContentRendered opens the add window right after the first query, then
		/// clears the flag so this happens only once.
		/// </summary>
		private bool m_bFristAddYn;
		/// <summary>
		/// Assigned only for two specific database users. Every ShowErrDataTable call is guarded by
		/// the same user test, so it is never reached while null.
		/// </summary>
		private modAmaranth10 m_ModAmaranth10;
		/// <summary>
		/// True when AddonUniqueSilver is on. Queries then drop the login-office filter and add an
		/// office name column joined from offices.
		/// </summary>
		private bool m_bUniqueYn;
		/// <summary>
		/// 'payment' for BUY or 'receive' for SALE. Every query, the total count and SearchKey
		/// callers read from it.
		/// </summary>
		private string MainTable = string.Empty;
		/// <summary>
		/// One-element array holding the 입출금전표_입력창바로띄움 option. It is loaded in Window_Loaded and
		/// reloaded after the option window is confirmed.
		/// </summary>
		private bool[] isChecked = new bool[1];
		/// <summary>
		/// Menu id for permission checks: the type name plus _BUY or _SALE.
		/// </summary>
		private string m_Title_Name = string.Empty;

		#endregion

		#region 기본 폼 컨트롤 명령 처리

		/// <summary>
		/// When false, the next Window_ContentRendered skips its automatic query. RefreshSheetNidx
		/// sets it false so its one-row result is not overwritten, and ContentRendered always sets
		/// it back to true.
		/// </summary>
		public bool IsQueryCallRendered { get; set; } = true;

		/// <summary>
		/// 생성자
		/// </summary>
		public RecvPayManageUC(BizMode _bizMode = BizMode.BOTH, int iCCode = -1, bool bFristAddYn = false)
		{
			this.InitializeComponent();
			this.m_dbObject = new RecvPayTable(GVar.Db);
			// The settings key includes the mode, so the BUY and SALE views keep separate form,
			// grid and search settings.
			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString());
			this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

			this.m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup"));

			this.m_BizMode	 = _bizMode;
			this.m_iCcode = iCCode;
			this.m_bFristAddYn = bFristAddYn;

			// Only BUY and SALE set Title, Name, MainTable and m_Title_Name. For BOTH, the
			// default, they keep their initial values, and all SQL built later needs MainTable.
			switch (this.m_BizMode)
			{
				case BizMode.BUY:
					this.backPanel.SetDocumentPanelBackground(BizMode.BUY);

					this.Title = Properties.Resources.Str06153;
					this.Name = BizMode.BUY.ToString();
					this.m_Title_Name = this.GetType().Name + "_BUY";
					MainTable = "payment";
					break;

				case BizMode.SALE:
					this.backPanel.SetDocumentPanelBackground(BizMode.SALE);

					this.Title = Properties.Resources.Str06152;
					this.Name = BizMode.SALE.ToString();
					this.m_Title_Name = this.GetType().Name + "_SALE";
					MainTable = "receive";
					break;
			}

			// m_ModAmaranth10 is taken only for these two database users. Add, edit and delete
			// call ShowErrDataTable under the same test.
			if (GVar.Db.DbUser == "dbuser_alpha" || GVar.Db.DbUser == "dbuser_beta")
			{
				m_ModAmaranth10 = modAmaranth10.Instance;
			}

            // This flag drives m_bUniqueYn, which widens queries to all offices and shows the
            // office name column.
            if (GVar.ConfigDB.AddonUniqueSilver == true)
            {
                m_bUniqueYn = true;
            }
        }

		/// <summary>
		/// 윈도우 로딩 -> 각종 초기화 작업
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// LoadedCommon receives the form settings. On false the view closes before any control
			// is filled.
			if (this.LoadedCommon(this.m_cfgForm) == false)
			{
				this.Close();
				return;
			}

			// 거래처
			var parm = new CustomersFindWindow.Params("");
			parm.Ocode = GVar.LoginUser.OfficeCode;
			parm.BizMode = this.m_BizMode;

            // Multi-select lets the customer finder return a ResultMutiCode fragment, which
            // btnQuery_Click prefers over a single Code.
            parm.IsAllowMultiSelect = true;
            this.fbCustomers.Parms = parm;

			// Without the project add-on the project filter is hidden and fbProject gets no
			// parameters. btnQuery_Click and fbCustomers_AfterFind test the same flag before using
			// it.
			if (GVar.ConfigDB.AddonProjectManage == false)
			{
				this.dck_project.Visibility = Visibility.Collapsed;
			}
			else
			{
				var parm2 = new ProjectFindWindow.Params("");
				this.fbProject.Parms = parm2;
			}

			//기간
			if (m_cfgForm.GetValue("입출금전표_기본조회기간_사용", false.ToString()) == true.ToString())
			{
				// Option 0 gives the month span built below, option 1 gives today to today, and
				// any other value keeps the picker's dates.
				int basicDate = GMod.ConvertToInt(m_cfgForm.GetValue("입출금전표_기본조회기간", "0"));

				switch (basicDate)
				{
					case 0:
						// Moves the start back to the first day of its month by subtracting Day-1
						// days, so a start on the 17th goes back 16 days to the 1st.
						this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(1 - this.dtpDate.SelectedDate1.Day);
						// Moves the end to the last day of its month: one month later, then back
						// by that date's day number. An end on the 17th of a 30-day month goes to
						// the 17th of the next month, then back 17 days to the 30th.
						this.dtpDate.SelectedDate2 = this.dtpDate.SelectedDate2.AddMonths(1).AddDays(-this.dtpDate.SelectedDate2.AddMonths(1).Day);
						break;
					case 1:
						this.dtpDate.SelectedDate1 = DateTime.Now;
						this.dtpDate.SelectedDate2 = DateTime.Now;
						break;
					default:
						break;
				}
			}
			else
			{
				// Same month span as option 0, used when the default-period option is off.
				this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(1 - this.dtpDate.SelectedDate1.Day);
				this.dtpDate.SelectedDate2 = this.dtpDate.SelectedDate2.AddMonths(1).AddDays(-this.dtpDate.SelectedDate2.AddMonths(1).Day);
			}

			// 검색 제한
			this.searchLimitBox.Setting(this.m_cfgForm);

			// 거래처담당자 유형
			FillComboBoxUtil.Fill(this.cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.ALL, null);
            
            // The deal-type combo is filled from the code table, then gets a pseudo row with code
            // 99 if it is missing. btnQuery_Click turns 99 into the input_type 10 / dealtype 0 /
            // total 0 condition, and GetSqlSelect labels those rows 외상.
            FillComboBoxUtil.Fill(this.cmbDealType_, DbObject.RecvPayTable.GetFillComboBoxData(), null);
            System.Data.DataView dataView = this.cmbDealType_.ItemsSource as System.Data.DataView;
            if (dataView != null)
            {
                DataTable dt = dataView.Table;
                // The code column is read as sbyte, so this Field call depends on that column
                // type. The check stops a second code-99 row from being added if the source
                // already has one.
                if (!dt.AsEnumerable().Any(r => Convert.ToInt32(r.Field<sbyte>("code")) == 99))
                {
                    var row = dt.NewRow();
                    row["code"] = 99;
                    row["name"] = Properties.Resources.Str09099;
                    dt.Rows.Add(row);
                }
            }
            // 상세검색 펼침 여부
            this.expander1.IsExpanded = bool.Parse(this.m_cfgForm.GetValue("expander1", false.ToString()));

			// 신용카드조회조건 출력용 code_creditcard 값 가져오기
			var param = new CreditCardFindWindow.Params("");
			param.Ocode = GVar.LoginUser.OfficeCode;
			param.BizMode = this.m_BizMode;
			param.IsAllowAddNew = true;
            param.IsAllowMultiSelect = true;
            this.fbCRCard.Parms = param;


			//검색 항목 표시
			this.m_FindSetupWindow.AddA("m.submemo", Properties.Resources.Str00747, FindSetupWindow.OperatorType.LIKE, true);
			this.m_FindSetupWindow.AddA("m.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);
			this.m_FindSetupWindow.AddN("m.amount", Properties.Resources.Str03151, FindSetupWindow.OperatorType.EQUAL, false);
            this.m_FindSetupWindow.AddN("m.dc", Properties.Resources.Str00088, FindSetupWindow.OperatorType.EQUAL, false);
			this.m_FindSetupWindow.AddN("m.total", Properties.Resources.Str00120, FindSetupWindow.OperatorType.EQUAL, false);
			// depositor_name is selected only from the receive query, so it is offered as a search
			// field only for SALE.
			if (m_BizMode == BizMode.SALE)
			{
				this.m_FindSetupWindow.AddA("m.depositor_name", Properties.Resources.Str09262, FindSetupWindow.OperatorType.LIKE, false);
			}

			// 이전 검색 설정의 복원
			this.m_FindSetupWindow.LoadRecentSetting();
			this.m_FindSetupWindow.Owner = this.Owner;

			//회계 라이센스가 없으면 회계로 전표생성, 회계전표 생성 버튼 숨김
			if (!GVar.License.IsAcntLicensed)
			{
				this.sep_account.Visibility = Visibility.Collapsed;
				this.btnAccount.Visibility = Visibility.Collapsed;
			}

			// Read here because Window_ContentRendered, which runs after Loaded, uses it to force
			// the add window.
			isChecked[0] = bool.Parse(m_cfgForm.GetValue("입출금전표_입력창바로띄움", false.ToString()));

            // 추가항목2
            if (GVar.Db.DbUser == "dbuser_gamma" || GVar.Db.DbUser == "dbuser_delta")
            {
                // This column is made visible only for these two database users.
                this.dpChargeCode.Visibility = Visibility.Visible;
            }
            // Index 0 filters on the customer's c.charge_code and index 1 on c.charge_code2 in
            // btnQuery_Click. The chosen index is restored from settings and written back by
            // CmbUserType_SelectionChanged.
            var userTypeItemCollection = new List<KeyValuePair<int, string>>();
			userTypeItemCollection.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645)); // 담당자(영업) - 01
			userTypeItemCollection.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646)); // 담당자(수금) - 02
			this.CmbUserType.ItemsSource = userTypeItemCollection;
            this.CmbUserType.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("CmbUserType", "0").ToString());

            FillComboBoxUtil.Fill(this.cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            FillComboBoxUtil.Fill(this.cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            FillComboBoxUtil.Fill(this.cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

            // Columns are configured here. The grid gets data only later, when btnQuery_Click
            // binds m_dtTable.
            InitSpread();
		}

		/// <summary>
		/// 스프레드 초기화
		/// </summary>
		private void InitSpread()
		{
			// 금액
			if (m_BizMode == BizMode.SALE)
			{
				// The dc column header depends on the mode, with separate resource strings for
				// SALE and BUY.
				this.dc.Header = Properties.Resources.Str00456;
			}
			else
			{
				this.dc.Header = Properties.Resources.Str04223;
			}

			//프로젝트 사용유무
			if (GVar.ConfigDB.AddonProjectManage)
			{
                // Inside this branch the flag is true, so both calls pass false and show the
                // project code and name columns. GetSqlSelect selects those columns only when the
                // add-on is on.
                this.dataGrid1.SetColumnHidden("gcode", !GVar.ConfigDB.AddonProjectManage);
				this.dataGrid1.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage);		// 프로젝트명
			}


            // Applies the saved grid settings from m_cfgGrid. MjSaveLayout in Window_Closing
            // writes them back.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            // 담당자 그리드 콤보박스 설정
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 금액
            this.dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum);
            // Amount columns use the configured price decimal count. The total summaries below use
            // the same count.
            this.dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptPriceDecNum);

            // 세금계산서 발행여부
            var colTaxItemCollection = new List<KeyValuePair<int, string>>();
            // Display items for the taxno column. GetSqlSelect returns taxno as 0 when the real
            // tax number is null or 0, and 1 otherwise.
            colTaxItemCollection.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00022));
            colTaxItemCollection.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04188));
            this.cmbColTaxYn.ItemsSource = colTaxItemCollection;

			if (this.m_BizMode == BizMode.BUY)
			{
				// 매입전표의 경우에만, 세금계산서 발행여부가 없기 때문에 숨김
				this.dataGrid1.Columns.GetColumnByFieldName("taxno").Visible = false;
				this.dataGrid1.Columns.GetColumnByFieldName("taxno").ShowInColumnChooser = false;
			}

			//스프레드의 해더에 토틀 SUMMARY를 사용한다.
			this.dataGrid1.AddTotalSummary("amount", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
			// Footer sums for amount, dc and total cover all rows bound to the grid.
			this.dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);
			this.dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Sum);

			//회계 라이센스가 없으면 회계전표 반영유무 숨김
			if (!GVar.License.IsAcntLicensed)
			{
				// Without the accounting license the 반영/미반영 column is hidden and left out of the
				// column chooser.
				this.dataGrid1.Columns.GetColumnByFieldName("accountbook_name").Visible = false;
				this.dataGrid1.Columns.GetColumnByFieldName("accountbook_name").ShowInColumnChooser = false;
			}

            // 포인트사용에 대해서 마이너스인 항목은 사라지도록 처리
            if (GVar.ConfigDB.AddonPointManage)
            {
                // Point columns stay visible only for SALE with the point add-on. GetSqlSelect
                // selects cur_pt only in that case.
                if (this.m_BizMode == BizMode.BUY)
                {
                    this.dataGrid1.Columns.GetColumnByFieldName("usepoint").Visible = false;
                    this.dataGrid1.Columns.GetColumnByFieldName("usepoint").ShowInColumnChooser = false;

                    this.dataGrid1.Columns.GetColumnByFieldName("savepoint").Visible = false;
                    this.dataGrid1.Columns.GetColumnByFieldName("savepoint").ShowInColumnChooser = false;

                    this.dataGrid1.Columns.GetColumnByFieldName("cur_pt").Visible = false;
                    this.dataGrid1.Columns.GetColumnByFieldName("cur_pt").ShowInColumnChooser = false;
                }
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("usepoint").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("usepoint").ShowInColumnChooser = false;

                this.dataGrid1.Columns.GetColumnByFieldName("savepoint").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("savepoint").ShowInColumnChooser = false;

                this.dataGrid1.Columns.GetColumnByFieldName("cur_pt").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("cur_pt").ShowInColumnChooser = false;
            }


            // Up to eight customer extra fields. A configured name replaces the column header, and
            // an empty setting keeps the default header.
            for (int i = 1; i <= 8; i++)
            {
                string str = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i.ToString(), string.Empty);
                if (str != string.Empty)
                {
                    this.dataGrid1.Columns["user_define" + i.ToString()].Header = str;
                }
            }
			
			// 쇼핑몰 주문번호 컬럼은 옵션 사용시에만 표시한다.
            if (GVar.ConfigDB.AddonChltmdans == false)
            {
                // The shop order column is hidden unless the add-on is on. btnQuery_Click adds and
                // fills its data only under the same flag.
                this.dataGrid1.Columns.GetColumnByFieldName("cafe24_ordno").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("cafe24_ordno").ShowInColumnChooser = false;
            }
            if (m_bUniqueYn == true)
            {
                // The office name column is shown only in unique mode, the only case in which
                // GetSqlSelect selects officename.
                this.dataGrid1.Columns.GetColumnByFieldName("officename").Visible = true;
                this.dataGrid1.Columns.GetColumnByFieldName("officename").ShowInColumnChooser = true;
            }
            //입금보이게
            if (m_BizMode == BizMode.BUY)
            {
                // The depositor column is hidden for BUY because only the receive query selects
                // depositor_name.
                this.dataGrid1.Columns.GetColumnByFieldName("depositor_name").Visible = false;
            }

            // The refund column is hidden first and shown with number formatting only when the
            // add-on is on, matching the taxRefund column that GetSqlSelect adds under that flag.
            this.dataGrid1.Columns.GetColumnByFieldName("taxRefund").Visible = false;
            this.dataGrid1.Columns.GetColumnByFieldName("taxRefund").ShowInColumnChooser = false;
            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("taxRefund").Visible = true;
                this.dataGrid1.Columns.GetColumnByFieldName("taxRefund").ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("taxRefund", GVar.ConfigDB.OptPriceDecNum);
            }
        }

        /// <summary>
        /// 윈도우가 준비된 후 커서를 날짜입력창으로 포커스 이동 + 데이터 Refresh
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
		{
			// 메뉴 권한 체크
			if (GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
			{
				// Permission is checked each time the content renders, using this view's menu id.
				// Without view right the view closes before anything is queried.
				this.Close();
				return;
			}
			else if (isChecked[0] == true)
			{
				// The option forces the first-add path even when the caller did not ask for it.
				this.m_bFristAddYn = true;
			}

			this.dtpDate.Focus();

			//자료의 전체 개수를 가져옴
			this.m_countAll = GVar.Db.GetRowCount(this.MainTable, "", false);

			// A caller-supplied customer is put into the finder with its alias looked up by code,
			// so the first query is already limited to that customer.
			if (this.m_iCcode != -1)
			{
				this.fbCustomers.SetTextCode(this.m_iCcode, GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + this.m_iCcode.ToString()));
			}

			// The add window opens only after the query, so a slip saved from it can be patched
			// into a loaded m_dtTable by RefreshSheetRow.
			if (this.m_bFristAddYn == true)
			{
				if (this.IsQueryCallRendered == true)
				{
					this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}

				this.btnAdd.PerformClick();
				this.m_bFristAddYn = false;
			}
			else
			{
				if (this.IsQueryCallRendered == true)
				{
					this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}
			}

			// Reset so a later render queries normally after RefreshSheetNidx suppressed one.
			this.IsQueryCallRendered = true;
		}

		/// <summary>
		/// Public entry for other views: puts the given customer into the finder and reruns the
		/// full query.
		/// </summary>
		public void RefreshDataTable(int _iCcode)
		{
			this.fbCustomers.SetTextCode(_iCcode, GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + _iCcode.ToString()));
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 윈도우 종료 작업 처리
		/// </summary>
		private void Window_Closing(object sender, ItemCancelEventArgs e)
		{
			// The find-setup window is a separate window, so it is closed here before the form
			// settings and grid layout are saved.
			this.m_FindSetupWindow.Close();

			this.ClosingCommon(this.m_cfgForm);
			this.dataGrid1.MjSaveLayout();
		}

		/// <summary>
		/// 단축키 처리
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Only unmodified keys act: F2 add, F3 edit, F4 delete, F5 query, F7 print, F8 Excel,
			// Esc close. Handled stops the key from reaching the focused control.
			switch (e.Key)
			{
                case Key.F2:
					if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
					{
						this.btnAdd.PerformClick();
						e.Handled = true;
					}
					break;

				case Key.F3:
					if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
					{
						this.btnEdit.PerformClick();
						e.Handled = true;
					}
					break;

				case Key.F4:
					if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
					{
						this.btnDel.PerformClick();
						e.Handled = true;
					}
					break;

				case Key.F5:
					if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
					{
						this.btnQuery.PerformClick();
						e.Handled = true;
					}
					break;

				case Key.F7:
					if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
					{
						this.btnPrint.PerformClick();
						e.Handled = true;
					}
					break;

				case Key.F8:
					if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
					{
						this.btnExcel.PerformClick();
						e.Handled = true;
					}
					break;

				case Key.Escape:
					if ((e.KeyboardDevice.Modifiers == ModifierKeys.None))
					{
						this.btnClose.PerformClick();
						e.Handled = true;
					}
					break;
			}
		}

		#endregion

		#region 버튼 이벤트 처리

		/// <summary>
		/// 인쇄
		/// </summary>
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs the (GV)PrintYn right. Without it only a message is shown.
			if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			var param = new MjDataGridPrintContent();

			param.Header.Title = this.Title;
			param.Header.LeftText = GVar.LoginUser.OfficeName;
			// The printout uses the view title and the login office name in the header, in
			// landscape.
			param.IsLandscape = true;
			this.dataGrid1.PrintDialog(param);
		}


		/// <summary>
		/// Excel
		/// </summary>
		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(this.dataGrid1);
		}

		/// <summary>
		/// 중복자료 검사
		/// </summary>
		private void btnDupCheck_Click(object sender, RoutedEventArgs e)
		{
			// The check works on the loaded rows only, so it needs a query first.
			if (this.m_dtTable == null || this.m_dtTable.Rows.Count == 0)
			{
                MessageBox.Show("자료 조회후 [중복검사]를 하셔야 합니다.");
				return;
			}

            if (MessageBox.Show("화면내의 조회결과를 대상으로 중복자료를 검색하는 기능입니다.\n\n단순히 거래일자, 거래처, 금액이 동일한 건을 찾아주기 때문에\n\n실제 중복여부는 직접판단하셔야 합니다.\n\n정말, 중복검사를 하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				// Rows count as duplicates when date, customer, amount and deal type all match as
				// text. dc, fee and total are not compared.
				string[] cols = { "dealdate", "ccode", "amount", "dealtype" };
				bool isMatched;
				int dupCount = 0;
				// Each unflagged row is compared with every other unflagged row. A match flags
				// both rows with dupcheck '1', which keeps them out of later outer passes.
				// dupCount grows once per match from the outer row, so a group of three equal rows
				// gives 2 and a pair gives 1.
				for (int thisIdx = 0; thisIdx < this.m_dtTable.Rows.Count; ++thisIdx)
				{
					var thisRow = this.m_dtTable.Rows[thisIdx];
					// Flags stay in m_dtTable until the next query reloads dupcheck as '0', so
					// running the check twice without querying skips rows already flagged.
					if (thisRow["dupcheck"].ToString() == "1")
					{
						continue;
					}
					for (int loopIdx = 0; loopIdx < this.m_dtTable.Rows.Count; ++loopIdx)
					{
						if (thisIdx == loopIdx)
						{
							continue;
						}
						var loopRow = this.m_dtTable.Rows[loopIdx];
						if (loopRow["dupcheck"].ToString() == "1")
						{
							continue;
						}
						isMatched = true;
						for (int colIdx = 0; colIdx < cols.Length; ++colIdx)
						{
							if (thisRow[cols[colIdx]].ToString() != loopRow[cols[colIdx]].ToString())
							{
								isMatched = false;
								break;
							}
						}
						if (isMatched == true)
						{
							// AcceptChanges stops the flag from leaving the row in a modified
							// state.
							thisRow["dupcheck"] = "1";
							thisRow.AcceptChanges();

							loopRow["dupcheck"] = "1";
							loopRow.AcceptChanges();

							dupCount++;
						}
					}
				}
				// The count reported is the number of matches found, not the number of flagged
				// rows.
				if (dupCount > 0)
				{
					MessageBox.Show(string.Format("의심되는 중복자료가 {0}건 존재합니다! (빨간색으로 표시된 행)", dupCount), "중복 검사 결과", MessageBoxButton.OK, MessageBoxImage.Warning);
				}
				else
				{
					MessageBox.Show("중복된 자료가 없습니다.", "중복 검사 결과", MessageBoxButton.OK, MessageBoxImage.Information);
				}
			}
		}

		/// <summary>
		/// 종료
		/// </summary>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}


		/// <summary>
		/// 자료 조회 쿼리
		/// </summary>
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			// Selection is cleared before the table behind the grid is replaced.
			this.dataGrid1.SelectedItems.Clear();
			string sql = this.GetSqlSelect();
			// Every fragment added to swhere starts with a four-character ' AND' or ' and',
			// because the first four characters are cut off when WHERE is added. The date range is
			// always added, so swhere is never empty.
			string swhere = string.Empty;
            // In unique mode the office filter is left out and slips of all offices are listed.
            if (m_bUniqueYn == false)
            {
                swhere += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }
			// Dates come from the picker's text forms, quoted as SQL string literals.
			swhere += string.Format(" and m.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

			if (this.fbCustomers.Code != "")
			{
				// A multi-select result is appended right after the column as a ready-made
				// fragment, while a single code is compared with '='.
				if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
					swhere += string.Format(" and m.ccode = {0}", this.fbCustomers.Code);
				else
					swhere += string.Format(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);
			}

			// The project filter is used only when the add-on is on and a project is chosen.
			if (GVar.ConfigDB.AddonProjectManage)
			{
				if (this.fbProject.Code != string.Empty)
				{
					swhere += string.Format(" and m.gcode = {0}", this.fbProject.Code);
				}
			}

			// Offset slips (dealtype 4) are listed only when the 입출금전표_상계자료조회 option is on and the
			// user has view right on RecvPaySlipManageUC. In every other case they are filtered
			// out.
			bool bDealData = bool.Parse(this.m_cfgForm.GetValue("입출금전표_상계자료조회", false.ToString()));

			if (bDealData == true)
			{
				if (GVar.Auth.CheckAuth("RecvPaySlipManageUC", AuthorityType.VIEW_OR_USE, false, true, false) == false)
				{
					swhere += string.Format(" AND m.dealtype <> {0}", 4);
				}
			}
			else
			{
				swhere += string.Format(" AND m.dealtype <> {0}", 4);
			}
		
			// Index 0 is the 'all' item added by TopItemType.ALL, so only a real choice filters.
			if (this.cmbUsersType.SelectedIndex > 0)
			{
				swhere += string.Format(" AND m.userstype = '{0}'", this.cmbUsersType.SelectedValue);
			}

            // The combo's fragment is appended after m.dealtype with no operator here, so it
            // carries its own comparison.
            if (this.cmbDealType_.GetComboBoxEditSelectCheck() == true)
            {
                // With 99 chosen, credit rows (input_type 10, dealtype 0, total 0) are OR-ed in.
                // Without it they are excluded even when dealtype 0 is in the list. For example,
                // choosing only code 0 lists dealtype 0 rows except those credit rows.
                if(this.cmbDealType_.GetComboBoxEditString().Contains("99") == true)
                {
                    swhere += string.Format(" AND ( m.dealtype {0} OR (m.input_type = 10 AND m.dealtype = 0 AND m.total = 0))", this.cmbDealType_.GetComboBoxEditString());
                }
                else
                {
                    swhere += string.Format(" AND ( m.dealtype {0} AND !(m.input_type = 10 AND m.dealtype = 0 AND m.total = 0))", this.cmbDealType_.GetComboBoxEditString());
                }
            }

			// Only one payment-means filter applies, tested in the order card, bankbook, bill
			// note. cmbDealType__PopupClosed decides which pickers are visible. The bill note code
			// is quoted, the other two are not.
			if (this.fbCRCard.Visibility == Visibility.Visible)
			{
                if (this.fbCRCard.ResultMutiCode != "" && this.fbCRCard.ResultMutiCode != null)
                {
                    swhere += string.Format(" and m.card_code {0}", this.fbCRCard.ResultMutiCode);
                }
                else if (this.fbCRCard.Code != "" && this.fbCRCard.Code != null)
                {
                    swhere += string.Format(" and m.card_code = {0}", this.fbCRCard.Code);
                }
			}
			else if (this.fbBankbook.Visibility == Visibility.Visible)
			{
				if (this.fbBankbook.Code != "" && this.fbBankbook.Code != null)
				{
					swhere += string.Format(" and m.bankbook_code = {0}", this.fbBankbook.Code);
				}
			}
			else if (this.fbBNote.Visibility == Visibility.Visible)
			{
				if (this.fbBNote.Code != "" && this.fbBNote.Code != null)
				{
					swhere += string.Format(" and m.billnote_code = '{0}'", this.fbBNote.Code);
				}
			}

			// Free text filters only when at least one search field is selected in the find setup.
			if (this.txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
				swhere += " AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";

			// 담당자
			if (this.CmbUserType.SelectedIndex == 0)
			{
				// Employee filters use the customer's manager columns through alias c, not the
				// slip's own charge_code.
				if (this.fbEmployees.Code != "" && this.fbEmployees.Code != null)
				{
					swhere += string.Format(" AND c.charge_code = {0}", this.fbEmployees.Code);
				}
			}
			else if (this.CmbUserType.SelectedIndex == 1)
			{
				if (this.fbEmployees.Code != "" && this.fbEmployees.Code != null)
				{
					swhere += string.Format(" AND c.charge_code2 = {0}", this.fbEmployees.Code);
				}
			}

			// Category filters use customer columns. GetSqlSelect also adds INNER JOINs to the
			// category tables whenever a category combo index is above 0.
			if (this.cmbCustomerCategory.GetComboBoxEditSelectCheck() == true)
			{
				swhere += string.Format(" AND c.cust_cate_code {0}", this.cmbCustomerCategory.GetComboBoxEditString());
			}
			if (this.cmbCustomerCategory2.GetComboBoxEditSelectCheck() == true)
			{
				swhere += string.Format(" AND c.cust_cate2_code {0}", this.cmbCustomerCategory2.GetComboBoxEditString());
			}
			if (this.cmbCustomerCategory3.GetComboBoxEditSelectCheck() == true)
			{
				swhere += string.Format(" AND c.cust_cate3_code {0}", this.cmbCustomerCategory3.GetComboBoxEditString());
			}

			// Substring(4) drops the leading ' AND', so ' AND m.ocode = 1 and m.dealdate ...'
			// becomes ' WHERE m.ocode = 1 and m.dealdate ...'.
			if (swhere != string.Empty)
			{
				sql += " WHERE" + swhere.Substring(4);
			}

            // Sorting by deal date is added before MakeSqlLimit rewrites the statement.
            sql += " ORDER BY m.dealdate";

			//데이터 조회 갯수를 제한한다.
			if (this.searchLimitBox.IsChecked)
			{
				// The limit value comes from the search-limit box and applies only while it is
				// checked.
				sql = GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());
			}

			//메모리 해제 처리
			if (this.m_dtTable != null)
			{
				// The previous table is disposed before the new one replaces it. The grid is
				// rebound further down.
				this.m_dtTable.Dispose();
			}
			this.m_dtTable = GVar.Db.GetDataTable(sql);

			// Rows get an nidx primary key. Later single-row updates and deletes identify rows by
			// nidx.
			GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] { "nidx" });

            // 쇼핑몰 주문번호는 C#코드로 직접 처리한다.
            if (GVar.ConfigDB.AddonChltmdans && m_dtTable != null)
            {
                // The shop order column is added before binding so the grid column has data.
                // Remarks are filled only for SALE, from the receive-side table, using the same
                // swhere so the lookup covers the same rows.
                SetAddColumnCafe24();
                if (m_BizMode == BizMode.SALE)
                {
                    RefreshSheetCafe24Bigo(swhere);
                }
            }

            this.dataGrid1.ItemsSource = this.m_dtTable;


			this.RefreshDataCount();
			// An empty result shows a floating message. The grid and counts are still updated
			// above.
			if (this.m_dtTable.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}
		}

		/// <summary>
		/// SQL: SELECT 
		/// </summary>
		private string GetSqlSelect()
		{
			// Builds only the SELECT and FROM/JOIN part, with no WHERE, so btnQuery_Click,
			// RefreshSheetRow, RefreshBridgeSheetRow and RefreshSheetNidx can append their own
			// condition. The joins must keep the aliases those conditions use, such as m, c, g and
			// bl.
			string sql = string.Empty;
			string whr = string.Empty;
            
			sql += " SELECT ";
			sql += " m.nidx, m.dealdate, m.ocode, m.ccode, c.comp_name, ";
			sql += " c.comp_alias, m.amount, m.dc, m.dealtype,";
			sql += " e4.name as customer_charge_name, ";
			// Credit rows (input_type 10, dealtype 0, total 0) get the label 외상 instead of the
			// dictionary name. btnQuery_Click uses the same test for pseudo code 99.
			sql += " IF(m.input_type = 10 AND m.dealtype = 0 AND m.total = 0, '외상', d.name) as dealtypename, ";
			sql += " c.settlement_day , ";
			sql += " m.fee, m.total, m.subcode, m.expiredate, ";
			sql += " m.charge_code, e3.name AS charge_name, ";
			sql += " m.remarks, m.dealidx, m.input_type, ";
			sql += " m.billnote_code, bi.code as billnote_name, ";
			sql += " m.card_code, cc.name as card_name, ";
			sql += " m.bankbook_code, bb.name as bank_name, ";
			sql += " m.`savepoint`, ";
            sql += " m.usepoint, ";
            sql += " m.data_creator, ";
			sql += " m.data_updater, ";
			sql += " m.data_updated, m.data_created, ";
			sql += " m.billnote_code, m.card_code, m.bankbook_code, ";
			// taxno becomes a 0/1 flag for the grid combo, while taxnoreal keeps the actual number
			// that PrintTax passes on.
			sql += " CASE ifnull(m.taxno,0) WHEN 0 THEN 0 ELSE 1 END as taxno, ";
			// For dealtype 2 the memo is followed by the bankbook account number in parentheses.
			sql += " CASE m.dealtype WHEN 2 THEN CONCAT(m.submemo, '(', bb.acntnumber, ')') ELSE m.submemo END as submemo, ";
			sql += " m.taxno as taxnoreal, ";
			sql += " m.b_logcode, m.userstype ";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sql += ", m.gcode, g.const_name";
            }
			sql += ", c.comp_sn, c.ceo_name";
            sql += ", c.email";
            sql += ", c.code1 AS comp_code";
			sql += ", m.accountbook_code";
			// accountbook_name shows 반영 when an accounting code exists. AutoAccountCreate writes
			// the same text locally after creating one.
			sql += " , CASE ifnull(m.accountbook_code,0) WHEN 0 THEN '미반영' ELSE '반영' END as accountbook_name ";

            // The bank-log column and the bank_log join below both depend on b_loggubun.Visible
            // and must change together. The join uses linktype 1 for SALE and 0 for BUY.
            if (this.b_loggubun.Visible == true)
            {
                sql += ", bl.gubun AS b_loggubun";
            }
            sql += ", c.code2 AS ccode2 ";
            if (GVar.ConfigDB.AddonPointManage && m_BizMode == BizMode.SALE)
            {
                sql += ", m.usepoint ";
                sql += ", m.savepoint, c.cur_pt";
            }
			//추가항목
			sql += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";

            // The office name is shown as '(code)name' and needs the offices join added at the
            // end.
            if (m_bUniqueYn == true)
            {
                sql += ", CONCAT('(', m.ocode, ')', of.comp_name) AS officename ";
            }
            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                sql += ", IFNULL(t.refund_price, 0) AS taxRefund, IFNULL(m.taxRefund_Key, '') AS taxRefund_Key, IFNULL(t.refund_type, '') AS refund_type";
            }
            if (m_BizMode == BizMode.SALE)
            {
                sql += ", m.depositor_name";
            }

            // Every load starts with dupcheck '0', which btnDupCheck_Click sets to '1' on
            // suspected duplicates.
            sql += ", '0' as dupcheck";
			sql += string.Format(" from {0} as m ", this.MainTable);
			sql += " INNER JOIN customers as c ON (m.ccode = c.code) ";
			// The deal-type name comes from the code dictionary entries with cate_code 6.
			// GetTransTable and GetTransWhr supply the table name and an extra condition on alias
			// d.
			sql += string.Format(" INNER JOIN {0} as d on (m.dealtype = d.code and d.cate_code = 6{1}) ", GMod.GetTransTable("code_dictionary") , GMod.GetTransWhr("d"));

            // Because this is an INNER JOIN, slips without a matching project row drop out of the
            // list when the add-on is on.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sql += " INNER JOIN constrt as g ON (m.gcode = g.code) ";
            }
			// 권한과상관 없는 계정없는 항목들은 Left JOIN한다.
			sql += " LEFT JOIN employees as e3 ON m.charge_code = e3.code ";
			// These lookups are LEFT JOINs, so slips without an employee, bill note, card or
			// bankbook still appear with null names.
			sql += " LEFT JOIN billnote as bi ON m.billnote_code = bi.code ";
			sql += " LEFT JOIN credit_card as cc on m.card_code = cc.nidx ";
			sql += " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx ";
			sql += " LEFT JOIN employees as e4 ON c.charge_code = e4.code ";
            if (this.b_loggubun.Visible == true)
            {
                sql += " LEFT JOIN bank_log as bl ON m.nidx = bl.linkcode ";
                if (this.m_BizMode == BizMode.SALE)
                {
                    sql += " AND bl.linktype = 1";
                }
                else
                {
                    sql += " AND bl.linktype = 0";
                }
            }
			// Category joins are INNER, so while a category is chosen, customers without a
			// matching category row are dropped.
			if (this.cmbCustomerCategory.SelectedIndex > 0)
				sql += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code)";
			if (this.cmbCustomerCategory2.SelectedIndex > 0)
				sql += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code)";
			if (this.cmbCustomerCategory3.SelectedIndex > 0)
				sql += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code)";


            if (m_bUniqueYn == true)
            {
                sql += " INNER JOIN offices AS of ON m.ocode = of.code ";
            }

            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                sql += " LEFT JOIN taxrefunddata AS t ON m.taxRefund_Key = t.midx";
            }

            return sql;
		}

		/// <summary>
		/// 자료 수정
		/// </summary>	
		private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			// Edit works on the focused row, not on the multi-row selection used by delete.
			string nidx = this.GetRowKey(this.dataGrid1.View.FocusedRowHandle);

			if (nidx == null)
			{
				MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
				return;
			}

			// A key of 0 or less is treated the same as no selection.
			if (GMod.ConvertToInt(nidx) <= 0)
			{
				MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
				return;
			}

			// The deal type is read again from the database, so the choice of window follows the
			// stored type.
			DataRow dr = GVar.Db.GetDataRow("SELECT dealdate, dealtype, ccode FROM " + this.MainTable + " WHERE nidx = " + nidx);

			// Offset slips open in the slip window, which needs input right on
			// RecvPaySlipManageUC. The window is keyed by the receive side: the row itself for
			// SALE, or for BUY the receive row found by SearchKey on customer and date, which
			// gives -1 when none or several match.
			if (dr != null && dr["dealtype"].ToString() == "4")
			{
				//(상계입력) 전표 권한 체크
				if (GVar.Auth.CheckAuth("RecvPaySlipManageUC", AuthorityType.INPUT, false, true, true) == false)
				{
					return;
				}
				RecvPaySlipSaveWindow RecvPaySlipSaveWindow = new RecvPaySlipSaveWindow(SaveMode.EDIT);
				RecvPaySlipSaveWindow.Owner = this.Owner;
				RecvPaySlipSaveWindow.CallerHandler = this.SaveWindowHandler;
				if (m_BizMode == BizMode.SALE)
				{
					RecvPaySlipSaveWindow.Nidx = nidx;
				}
				else
				{
					RecvPaySlipSaveWindow.Nidx = SearchKey((int)dr["ccode"], DateTime.Parse(dr["dealdate"].ToString()).ToString("yyyy-MM-dd"), "receive").ToString();
				}
				bool? result = RecvPaySlipSaveWindow.ShowDialog();
				if (result == null || result == false)
				{
					return;
				}
				// A changed Nidx after saving means another slip now stands for this entry, so the
				// whole list is requeried. Otherwise only this row is reloaded.
				if (RecvPaySlipSaveWindow.Nidx != nidx)
				{
					this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}
				else
				{
					//수정된 자료만 쿼리로 가져와서 기존 datatable 의 해당 row만 덮어씌움
					this.RefreshSheetRow(nidx, SaveMode.EDIT);
				}
				RefreshSaleSaveUC();
			}
            else if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                // With the 입금모달리스 PC option a modeless window is used. An open one is closed
                // first, and if it is still there afterwards the edit is given up. Its list
                // updates arrive only through the handlers.
                Window findWindow = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                if (findWindow != null)
                {
                    findWindow.Close();
                    findWindow = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }
                if (findWindow != null)
                {
                    return;
                }
                new CallaVel.RecvPaySaveWindow_modeless(SaveMode.EDIT, this.m_BizMode)
                {
                    Owner = this.Owner,
                    Nidx = nidx,
                    CallerHandler = this.SaveWindowHandler,
                    DeleteHandler = this.DeleteWindowHandler
                }.Show();
            }
            else
            {
                // The modal window also gets the save and delete callbacks, so changes made inside
                // it reach m_dtTable before the result is checked.
                RecvPaySaveWindow RecvPaySaveWindow = new RecvPaySaveWindow(SaveMode.EDIT, this.m_BizMode);
                RecvPaySaveWindow.Owner = this.Owner;
                RecvPaySaveWindow.Nidx = nidx;
                RecvPaySaveWindow.CallerHandler = this.SaveWindowHandler;
                RecvPaySaveWindow.DeleteHandler = this.DeleteWindowHandler;

                bool? result = RecvPaySaveWindow.ShowDialog();


                if (result == null || result == false)
                {
                    return;
                }

                if (RecvPaySaveWindow.Nidx != nidx)
                {
                    // 신규로 추가된 자료이면 refresh
                    this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                else
                {
                    // 수정된 자료만 쿼리로 가져와서 기존 datatable 의 해당 row만 덮어씌움
                    this.RefreshSheetRow(nidx, SaveMode.EDIT);
                }

                RefreshSaleSaveUC();
            }
            // Runs after any edit path, including a cancelled offset dialog that returned early
            // without reaching this point.
            if (GVar.Db.DbUser == "dbuser_alpha" || GVar.Db.DbUser == "dbuser_beta")
            {
                m_ModAmaranth10.ShowErrDataTable(this.Owner);
            }
		}

		/// <summary>
		/// Finds the other half of an offset pair: the dealtype 4 slip in _sTName with the same
		/// customer and date.
		/// </summary>
		internal static int SearchKey(int _ccode, string _dealdate, string _sTName)
		{
			int nResult = -1;
			string strSelect = string.Empty;
			DataTable dt = null;

			//조건에 맞는 상대 nidx 찾기
			strSelect = string.Format(" select nidx from {0} where", _sTName);
			strSelect += string.Format(" ccode = {0}", _ccode);
			strSelect += string.Format(" and dealdate = '{0}'", _dealdate);
			strSelect += string.Format(" and dealtype = {0}", 4);

			dt = GVar.Db.GetDataTable(strSelect);

			//반대쪽 거래처의 nidx를 return해줌
			if (dt.Rows.Count == 1)
			{
				// Only an exact single match returns its nidx. Zero or several matches leave -1,
				// which callers treat as not found.
				nResult = int.Parse(dt.Rows[0]["nidx"].ToString());
			}
			//상계입력의 검색번호로 상대전표번호를 찾을 수 없을때는 -1을 돌려줌
			return nResult;
		}

		/// <summary>
		/// 처리된 결과를 갱신하기 위해 지정된 행만 쿼리를 수행하여 갱신시킨다.
		/// </summary>
		/// <param name="_nidx"></param>
		private void RefreshSheetRow(string _nidx, SaveMode _savemode)
		{
			// Reuses GetSqlSelect with a key condition so the row has the same columns as
			// m_dtTable. A null row, meaning deleted or dropped by the joins, leaves the table
			// unchanged.
			string sql = string.Format("{0} WHERE m.nidx = {1}", this.GetSqlSelect(), _nidx);

			DataRow dr = GVar.Db.GetDataRow(sql);

			if (dr == null)
			{
				return;
			}

			switch (_savemode)
			{
				case SaveMode.ADDNEW:
					// ImportRow appends the copy at the end of m_dtTable, so the new row is
					// selected by the last list index rather than next to the focused row.
					this.m_dtTable.ImportRow(dr);
					//데이터가 입력되어서 라인이 추가되면.
					//CurrentRow를 보고 있는 행의 위치로 이동시키는게 아니라.
					//마지막방으로 Row의 값을 이동시킨다. 그러고 선택한다.
					this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(this.m_dtTable.Rows.Count - 1);
					// The overall count grows by one to match the added slip without recounting.
					this.m_countAll++;
					this.RefreshDataCount();
					break;
				case SaveMode.EDIT:

					// The one-row query has no cafe24_ordno column. It is added to the fetched
					// row's table and filled with the value already shown, so the overwrite
					// carries it over.
					if (GVar.ConfigDB.AddonChltmdans && m_BizMode == BizMode.SALE)
					{
						if (!dr.Table.Columns.Contains("cafe24_ordno"))
						{
							dr.Table.Columns.Add(new DataColumn("cafe24_ordno", typeof(string)) { DefaultValue = DBNull.Value });
						}

						if (!this.m_dtTable.Columns.Contains("cafe24_ordno"))
						{
							SetAddColumnCafe24();
						}

						DataRow[] drs = this.m_dtTable.Select("nidx = " + dr["nidx"].ToString());
						if (drs.Length > 0)
						{
							dr["cafe24_ordno"] = drs[0]["cafe24_ordno"].ToString();
						}
					}

					// DataRowOverwrite puts the fetched values into the existing row of m_dtTable.
					GVar.Db.DataRowOverwrite(dr, this.m_dtTable);
					break;
			}
		}


		/// <summary>
		/// 자료 입력
		/// </summary>
		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
            // Same modeless rule as editing: an open modeless window is closed first, and if it
            // stays open, nothing happens.
            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                Window findWindow = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                if (findWindow != null)
                {
                    findWindow.Close();
                    findWindow = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }
                if (findWindow != null)
                {
                    return;
                }
                new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, this.m_BizMode)
                {
                    Owner = this.Owner,
                    IsShowContinue = true,
                    CallerHandler = this.SaveWindowHandler,
                    DeleteHandler = this.DeleteWindowHandler
                }.Show();
            }
            else
            {
                // In the modal path new rows arrive through SaveWindowHandler while the dialog is
                // open. The result only decides whether the sibling entry view is refreshed.
                bool? result = new RecvPaySaveWindow(SaveMode.ADDNEW, this.m_BizMode)
                {
                    Owner = this.Owner,
                    IsShowContinue = true,
                    CallerHandler = this.SaveWindowHandler,
                    DeleteHandler = this.DeleteWindowHandler
                }.ShowDialog();

                if (result == null || result == false)
                {
                    return;
                }
            }

			this.RefreshSaleSaveUC();
            if (GVar.Db.DbUser == "dbuser_alpha" || GVar.Db.DbUser == "dbuser_beta")
            {
                m_ModAmaranth10.ShowErrDataTable(this.Owner);
            }
        }
		/// <summary>
		/// Callback given to the save windows: reloads the saved slip in ADDNEW or EDIT mode.
		/// </summary>
		private void SaveWindowHandler(string _nidx, SaveMode _saveMode)
		{
			this.RefreshSheetRow(_nidx, _saveMode);
		}

		/// <summary>
		/// 자료 삭제
		/// </summary>
		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// Wait cursor around the whole delete. It is reset after DeleteRow returns, including
			// on its early returns.
			this.Cursor = Cursors.Wait;

			this.DeleteRow();
            if (GVar.Db.DbUser == "dbuser_alpha" || GVar.Db.DbUser == "dbuser_beta")
            {
                m_ModAmaranth10.ShowErrDataTable(this.Owner);
            }
            this.Cursor = Cursors.Arrow;
		}
		/// <summary>
		/// Callback for the save windows after they delete a slip. It removes the row locally and
		/// leaves m_countAll unchanged.
		/// </summary>
		private void DeleteWindowHandler(string _nidx, SaveMode _saveMode)
		{
			GVar.Db.DataRowDelete(this.m_dtTable, _nidx);
		}

		/// <summary>
		/// 삭제처리
		/// </summary>
		private void DeleteRow()
		{
			// bret reports the outcome of the last slip processed and starts false.
			bool bret = false;
			string strMsg = string.Empty;

			string sNidxs = string.Empty;
			string sCcodes = string.Empty;
			string sTotals = string.Empty;
			string sDealTypes = string.Empty;
			string sBillNote = string.Empty;
			string sStarPoints = String.Empty;
			string sUsePoints = String.Empty;
            string sBLogs = string.Empty;
            string sCcompanys = string.Empty;

			string[] arrNidxs, arrCcodes, arrTotals, arrDealTypes, arrBillNote, arrStarPoints, arrUsePoints, arrBLogs, arrCcompanys;

			switch (this.m_BizMode)
			{
				case BizMode.BUY:
					strMsg = Properties.Resources.Str06154;
					break;

				case BizMode.SALE:
					strMsg = Properties.Resources.Str06158;
					break;
			}

			// Delete right on this menu is needed. Without it the method returns without any
			// message of its own.
			if (!GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.DEL, false, true, true))
				return;
			if (this.dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show(Properties.Resources.Str06157, Properties.Resources.Str01055);
				return;
			}


			foreach (DataRowView drv in this.dataGrid1.SelectedItems)
			{
				// Any selected slip dated on or before LastClosingDate stops the whole delete
				// before anything is changed.
				if (DateTime.Compare(DateTime.Parse(drv.Row["dealdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
				{
					MessageBox.Show(string.Format(Properties.Resources.Str06160, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
					return;
				}
			}

			// For receipts, any selected slip with a tax invoice (taxno flag 1) blocks the delete.
			if (m_BizMode == BizMode.SALE)
			{
				foreach (DataRowView _dr in this.dataGrid1.SelectedItems)
				{
					if (_dr.Row["taxno"].ToString() == "1")
					{
						MessageBox.Show(Properties.Resources.Str06161 + "\n\n" + Properties.Resources.Str06155 + "\n\n" + Properties.Resources.Str06159, Properties.Resources.Str01055);
						return;
					}
				}
			}

            // taxRefund_Key is selected only under the same add-on, so this check is limited to
            // it.
            if(GVar.ConfigDB.AddonTaxRefund == true)
            {
                foreach (DataRowView dr in this.dataGrid1.SelectedItems)
                {
                    if (!string.IsNullOrEmpty(dr.Row["taxRefund_Key"].ToString()))
                    {
                        MessageBox.Show("환급금액이 있는 입금건의 경우 삭제하실 수 없습니다.");
                        return;
                    }
                }
            }

			if (MsgBox.ShowYesNo(Properties.Resources.Str06156, strMsg) == MessageBoxResult.No)
			{
				return;
			}

			// Slip delete right is read once. Without it, offset rows are skipped silently while
			// the other rows are still deleted.
			bool bDoAuthChk = GVar.Auth.CheckAuth("RecvPaySlipManageUC", AuthorityType.DEL, false, true, false);


			// Selected rows are packed into parallel comma-separated strings, one entry per row,
			// with no comma after the last selected row.
			int itmpcnt = 0;
			foreach (DataRowView dr in this.dataGrid1.SelectedItems)
			{
				itmpcnt = itmpcnt + 1;
				// Dealtype이 상계입력(=4)인 경우에는 삭제하는 경우에는 상계입력 삭제 권한을 체크하여 삭제
				// 버튼 이벤트 권한으로만 제한해 놓으면, 같은 폼을 버튼 권한 없이 조회권한등으로 문제 발생할 수 있어서 별도로 체크로직 추가
				if (dr.Row["dealtype"].ToString() == "4" && bDoAuthChk == false)
				{
					// If the skipped row is the last selected one, the strings end with a comma
					// and Split leaves an empty final entry.
					continue;
				}

				if (itmpcnt == this.dataGrid1.SelectedItems.Count)
				{
					sNidxs += string.Format("{0}", dr.Row["nidx"].ToString());
					sCcodes += string.Format("{0}", dr.Row["ccode"].ToString());
					sTotals += string.Format("{0}", dr.Row["total"].ToString());
					sDealTypes += string.Format("{0}", dr.Row["dealtype"].ToString());
					sBillNote += string.Format("{0}", dr.Row["billnote_code"].ToString());
					sStarPoints += string.Format("{0}", dr.Row["savepoint"].ToString());
					sUsePoints += string.Format("{0}", dr.Row["usepoint"].ToString());
                    sBLogs += string.Format("{0}", dr.Row["b_logcode"].ToString());
                    sCcompanys += string.Format("{0}", dr.Row["ocode"].ToString());
				}
				else
				{
					sNidxs += string.Format("{0},", dr.Row["nidx"].ToString());
					sCcodes += string.Format("{0},", dr.Row["ccode"].ToString());
					sTotals += string.Format("{0},", dr.Row["total"].ToString());
					sDealTypes += string.Format("{0},", dr.Row["dealtype"].ToString());
					sBillNote += string.Format("{0},", dr.Row["billnote_code"].ToString());
					sStarPoints += string.Format("{0},", dr.Row["savepoint"].ToString());
					sUsePoints += string.Format("{0},", dr.Row["usepoint"].ToString());
                    sBLogs += string.Format("{0},", dr.Row["b_logcode"].ToString());
                    sCcompanys += string.Format("{0},", dr.Row["ocode"].ToString());
				}
			}

			// Entry i of every array belongs to the same slip, so the arrays must stay in the same
			// order.
			arrNidxs = sNidxs.Split(',');
			arrCcodes = sCcodes.Split(',');
			arrTotals = sTotals.Split(',');
			arrDealTypes = sDealTypes.Split(',');
			arrBillNote = sBillNote.Split(',');
			arrStarPoints = sStarPoints.Split(',');
			arrUsePoints = sUsePoints.Split(',');
            arrBLogs = sBLogs.Split(',');
            arrCcompanys = sCcompanys.Split(',');

			// Slips are deleted one by one in selection order. The first failure stops the loop,
			// and slips already deleted stay deleted and removed from the list.
			for (int i = 0; i < arrNidxs.Length; ++i)
			{
				// 건너뛴 마지막 행으로 생긴 빈 항목은 처리하지 않는다.
				if (arrNidxs[i] == string.Empty)
				{
					// Skips the empty entry left by a trailing comma.
					continue;
				}

				// Offset slips go through DataDelete_offset to remove both halves. Other slips go
				// through DataDeleteTotal with their values parsed from the packed strings.
				if (GMod.ConvertToInt(arrDealTypes[i]) == 4)
				{
					if (!DataDelete_offset(arrNidxs[i]))
					{
						bret = false;
						break;
					}
					else
					{
						bret = true;
					}
				}
				else
				{
					if (!DataDeleteTotal(arrNidxs[i], int.Parse(arrCcodes[i]), double.Parse(arrTotals[i]), int.Parse(arrDealTypes[i]), arrBillNote[i], double.Parse(arrStarPoints[i]), double.Parse(arrUsePoints[i]), GMod.ConvertToInt(arrBLogs[i]), int.Parse(arrCcompanys[i])))
					{
						bret = false;
						break;
					}
					else
					{
						bret = true;
					}
				}
			}


			// 입금, 출금 삭제시 카드 매입, 매출 연결 해제
			if (bret == true)
			{
                // Only after success, card log rows linked to the deleted slip ids are unlinked:
                // card_buy_log with linktype 0 for BUY, and card_sale_log and card_log with
                // linktype 1 for SALE, each under its own add-on flag.
                if(GVar.ConfigDB.AddonCardBuyReport == true)
                {
                    string strSQL = string.Empty;
                    if (m_BizMode == BizMode.BUY)
                    {
                        for (int i = 0; i < arrNidxs.Length; i++)
                        {
                            strSQL = "UPDATE card_buy_log SET linkcode = 0, linktype = NULL WHERE linkcode = " +
                                        arrNidxs[i] + " AND linktype = 0";
                            GVar.Db.ExecuteScalar(strSQL, false);
                        }
                    }
                }
                if(GVar.ConfigDB.AddonCardSaleReport == true)
                {
                    string strSQL = string.Empty;
                    if (m_BizMode == BizMode.SALE)
                    {
                        for (int i = 0; i < arrNidxs.Length; i++)
                        {
                            strSQL = "UPDATE card_sale_log SET linkcode = 0, linktype = NULL WHERE linkcode = " +
                                        arrNidxs[i] + " AND linktype = 1";
                            GVar.Db.ExecuteScalar(strSQL, false);

                            strSQL = "UPDATE card_log SET linkcode = 0, linktype = NULL WHERE linkcode = " +
                                        arrNidxs[i] + " AND linktype = 1";
                            GVar.Db.ExecuteScalar(strSQL, false);
                        }
                    }
                }

				// Success clears the selection, refreshes the sibling entry view and returns focus
				// to the grid.
				FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
				this.dataGrid1.SelectedItems.Clear();
                this.RefreshSaleSaveUC();
                this.dataGrid1.View.Focus();
			}
			else
			{
				FloatMsg.Show(Properties.Resources.MSG_DEL_FAIL, this);
			}

		}

		/// <summary>
		/// 처리된 영수 즉시수금, 영수등록금 합계
		/// </summary>
		private bool DataDeleteTotal(string _nidx, int _ccode, double _total, int _idealtype, string _sbillnote, double _dsavepoint, double _dusepoint, int _b_logcode = 0, int _ocode = 0)
		{
			// 약정서 삭제시
			double dTotalBillNote = 0.0;
			// Steps run in order: bill-note pre-check, log, restore the customer balance, delete
			// through DeleteRow_Biz, release the bill note, restore points, then office balances.
			// A failing step returns false with the earlier steps already applied.
			int iBillNoteRelaCode = 0;
			bool bBillNote = false;

			// 약정서 이전 상황인지 완료 이후인지 판단하고 재계산한다.
			if (_idealtype == 3 && J3Main.DbObject.RecvPayTable.Before_BillNote_Update(m_BizMode, _sbillnote, _nidx, out iBillNoteRelaCode, out bBillNote) == false)
			{
				// For bill-note slips (dealtype 3), Before_BillNote_Update must pass first. It
				// also returns the related code and flag that DelBillNote uses after the slip is
				// gone.
				return false;
			}

			//SP_DEL_RECVPAY : 삭제할 글의 키값(string), bBilIn(bool), m_BizMode(BizMode), bDel_SlipUpdate(bool), _b_logcode, b_PayUpdate(bool) 
			m_dbObject.WriteLog(null, this.m_BizMode, 2, int.Parse(_nidx));

			//1. customers에 현재금액을 더함
			if (!Before_Customers_Update(_ccode, _total))
			{
				return false;
			}

			//2. SP실행(은행연결정보가 있으면 삭제, 전표 삭제, 입금전표의 경우 은행연결건을 같이 삭제함)
			//_b_logcode 가 있으면 연동삭제하기 없으면 스킵
			if (!m_dbObject.DeleteRow_Biz(_nidx, false, this.m_BizMode, true, _b_logcode))
			{
				return false;
			}

			// 약정서
			if (_idealtype == 3)
			{
				// The bill note is released only when the pre-check found a related code above 0.
				if (iBillNoteRelaCode > 0)
				{
					RecvPayTable.DelBillNote(_sbillnote, iBillNoteRelaCode, bBillNote);
				}
			}
			//3.포인트 (거래처 현재 받은 포인트 금액) 업데이트 하기 (사용포인트-기보유포인트를 계산해서 고객의 계좌포인트를 계산한다)
			dTotalBillNote = _dusepoint - _dsavepoint;
			// The slip's net point change was usepoint minus savepoint, and it is added back to
			// cur_pt. For example, usepoint 300 and savepoint 100 add 200, while equal values skip
			// the update.
			if (dTotalBillNote != 0 && !Before_Customers_CurnPoint(_ccode, dTotalBillNote))
			{
				return false;
			}

			// Per-office balances are adjusted with the same amount and point difference as the
			// customer row.
			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
			{
				// 거래처별 본지사금액 현황
				this.Before_Office_Customers_Update(this.m_BizMode, _ccode, _ocode, _total);

				// 포인트금액 현황
				if (dTotalBillNote != 0)
				{
					this.Before_Office_Customers_CurnPoint(_ccode, _ocode, dTotalBillNote);
				}
			}

			// The row is removed from m_dtTable and the counts are refreshed without requerying.
			GVar.Db.DataRowDelete(this.m_dtTable, _nidx);
			this.m_countAll--;
			this.RefreshDataCount();
			return true;
		}


		/// <summary>
		/// 처리된 연결자료를 삭제한다.
		/// </summary>
		private bool DataDelete(int _rowHandle)
		{
			//입력전표, 요청된 키 리턴
			string nidx = this.GetRowKey(_rowHandle);

			// Deletes one slip by grid handle: asks for confirmation, restores the balance,
			// deletes through DeleteRow_Biz with the row's b_logcode, then removes the row
			// locally. Unlike DataDeleteTotal it does not touch points or bill notes.
			if (nidx == null)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
				return false;
			}

			string strMsg;
			// The list index maps the grid handle to the m_dtTable row, since the grid order can
			// differ from the table order.
			DataRow dr = this.m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(_rowHandle)];
			int _ccode = int.Parse(dr["ccode"].ToString());
			double _total = double.Parse(dr["total"].ToString());
			int _b_logcode = int.Parse(dr["b_logcode"].ToString());

			// The default text is replaced for BUY and SALE, so it remains only for other modes.
			strMsg = Properties.Resources.Str06162; //삭제하시겠습니까?
			switch (this.m_BizMode)
			{
				case BizMode.BUY:
					strMsg = Properties.Resources.Str06154;
					break;
				case BizMode.SALE:
					strMsg = Properties.Resources.Str06158;
					break;
			}
			// Answering No stops before anything is logged or changed.
			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, strMsg) == MessageBoxResult.No)
			{
				return false;
			}
			//--
			// SP_DEL_RECVPAY : 삭제할 글의 키값, bBilIn, m_BizMode, bDel_SlipUpdate, b_PayUpdate
			// 분개장(slip)테이블과, 입출금(payment, receive) 테이블간의 순서문제때문에 우선 입출금에 대해서만 처리해야한다.
			//--
			m_dbObject.WriteLog(null, this.m_BizMode, 2, int.Parse(nidx));

			//1. customers에 현재금액을 더함
			if (!Before_Customers_Update(_ccode, _total))
			{
				return false;
			}

			//2. SP실행(은행연결정보가 있으면 삭제, 전표 삭제, 입금전표의 경우 은행연결건을 같이 삭제함)
			if (!m_dbObject.DeleteRow_Biz(nidx, false, this.m_BizMode, true, _b_logcode))
			{
				return false;
			}


			// The office balance uses the row's ocode and the same total.
			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
			{
				int ocode = GMod.ConvertToInt(dr["ocode"]);

				this.Before_Office_Customers_Update(this.m_BizMode, _ccode, ocode, _total);
			}

			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

			// The row is removed locally, and the overall count drops by one.
			GVar.Db.DataRowDelete(this.m_dtTable, nidx);
			this.dataGrid1.View.Focus();

			this.m_countAll--;
			this.RefreshDataCount();

			return true;
		}
		/// <summary>
		/// 처리된 상계자료 삭제
		/// </summary>
		/// <param name="_sNidx"></param>
		private bool DataDelete_offset(string _sNidx)
		{
			// Deletes both halves of an offset pair. The row is looked up in m_dtTable, so a slip
			// that is not loaded returns false without a message.
			string nidx = _sNidx;
			if (nidx == null)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
				return false;
			}

			// 해당 nidx로 읽어들여서 row에 집어 넣어줌
			DataRow dr = null;
			DataRow[] afDr;
			afDr = this.m_dtTable.Select("nidx=" + nidx);
			if (afDr.Length == 0)
			{
				return false;
			}

			dr = afDr[0];

			// 거래처코드 가져옴
			int _ccode = int.Parse(dr["ccode"].ToString());
			// Customer, date and total of the loaded row drive both the counterpart search and
			// both balance restores.
			DateTime _dealdate = DateTime.Parse(dr["dealdate"].ToString());	// _일자
			double _total = double.Parse(dr["total"].ToString());

			// 락체크
			if (DateTime.Compare(_dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MessageBox.Show(string.Format(Properties.Resources.Str06200 + "\n\n" + Properties.Resources.Str06203, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
				return false;
			}

			// 키 검색
			int iReceiveKey, iPaymentKey;

			// The current row is the own-side key, and the other side is found by SearchKey in the
			// opposite table on the same customer and date.
			if (this.m_BizMode == BizMode.SALE)
			{
				//입력상계 키는 receive 즉, 현재 정보로 입력한 전표 그대로 딱 넣어줌
				iReceiveKey = int.Parse(nidx);
				//상계입력에서 입금전표 키이면 지출전표키 SQL로 번호 검색함
				iPaymentKey = SearchKey(_ccode, _dealdate.ToString("yyyy-MM-dd"), "payment");
			}
			else
			{
				//입력상계 키는 payment 즉, 현재 정보로 입력한 전표 그대로 딱 넣어줌
				iPaymentKey = int.Parse(nidx);
				//상계입력에서 지출전표 키이면 입금전표키 SQL로 번호 검색함
				iReceiveKey = SearchKey(_ccode, _dealdate.ToString("yyyy-MM-dd"), "receive");
			}

			// 상계 키체크
			if (iReceiveKey == -1)
			{
				// With no single counterpart on either side, the method stops before either slip
				// is changed.
				MessageBox.Show("상계 입금전표 키를 가져오는 오류가 발생하였습니다.", Properties.Resources.Str01055);
				return false;
			}

			if (iPaymentKey == -1)
			{
				MessageBox.Show(Properties.Resources.Str06201, Properties.Resources.Str01055);
				return false;
			}


			// 1. receive (입금)
			//1.1 customers 테이블의 현재금액 롤백
			m_dbObject.WriteLog(null, BizMode.SALE, 2, iReceiveKey);
			// Both sides reverse the same _total, once on cur_recvbl (SALE) and once on cur_arrear
			// (BUY), because the pair carries one amount. Each side is logged and deleted with its
			// own mode.
			if (!Before_Customers_Update(_ccode, _total, BizMode.SALE))
			{
				return false;
			}
			//1.2 SP실행(은행연결정보가 있으면 삭제, 전표 삭제, 입금전표의 경우 은행연결건을 같이 삭제함)
			if (!m_dbObject.DeleteRow_Biz(iReceiveKey.ToString(), false, BizMode.SALE, true, 0))
			{
				return false;
			}

			// 2. payment (지급)
			//2.1 customers 테이블의 현재금액 롤백
			m_dbObject.WriteLog(null, BizMode.BUY, 2, iPaymentKey);
			// If the payment side fails here, the receive side removed above stays deleted.
			if (!Before_Customers_Update(_ccode, _total, BizMode.BUY))
			{
				return false;
			}
			//2.2 SP실행(은행연결정보가 있으면 삭제, 전표 삭제, 입금전표의 경우 은행연결건을 같이 삭제함)
			if (!m_dbObject.DeleteRow_Biz(iPaymentKey.ToString(), false, BizMode.BUY, false, 0))
			{
				return false;
			}

			// Office balances are restored for both modes with the same amount.
			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
			{
				int ocode = GMod.ConvertToInt(dr["ocode"]);

				this.Before_Office_Customers_Update(BizMode.SALE, _ccode, ocode, _total);
				this.Before_Office_Customers_Update(BizMode.BUY, _ccode, ocode, _total);
			}
			//삭제성공 메시지 표시
			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
			//삭제된 행 데이터 테이블에서 바로 지워버림.
			//여기서는 btnQuery를 수행하지 않고 Refresh만 한다. 이유는 기존 데이터가 대부분 그대로 유지되면서 쿼리하는 시간을 줄이기 위한 목적이다.
			GVar.Db.DataRowDelete(this.m_dtTable, nidx);
			// Only the row shown in this view is removed locally. The counterpart belongs to the
			// other table.
			this.dataGrid1.View.Focus();

			this.m_countAll--;
			this.RefreshDataCount();

			return true;
		}


		/// <summary>
		/// Same as the two-argument overload, except that the mode is passed in, so offset deletes
		/// can restore both sides whatever this view's mode is. BUY adds to cur_arrear and SALE to
		/// cur_recvbl.
		/// </summary>
		private bool Before_Customers_Update(int _ccode, double _total, BizMode _bizmode)
		{
			string strSql = string.Empty;

			if (_bizmode == BizMode.BUY)
			{
				// Assigning data_updated to itself keeps its stored value as it is.
				strSql = "UPDATE customers SET " +
						 " cur_arrear = cur_arrear + " + _total.ToString() +
						 " , data_updated = data_updated" +
						 " where code = " + _ccode.ToString();
			}
			else if (_bizmode == BizMode.SALE)
			{
				strSql = "UPDATE customers SET " +
						 " cur_recvbl = cur_recvbl + " + _total.ToString() +
						 " , data_updated = data_updated" +
						 " where code = " + _ccode.ToString();
			}

			// Any other mode runs nothing and returns true. No affected customer row returns
			// false.
			if (strSql != string.Empty && GVar.Db.ExecuteNonQuery(strSql) <= 0)
			{
				return false;
			}

			return true;
		}
		#endregion


		#region 컨트롤 이벤트 처리

		/// <summary>
		/// 관리 구분 콤보박스 데이터 변경 이벤트
		/// </summary>
		private void searchManageBox_Query(object sender, EventArgs e)
		{
			// Any change in the management box reruns the full query.
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			//첫 선택시 변경 이벤트를 건너뛰자
			if (e.RemovedItems.Count == 0)
			{
				// A change with no removed items is the first selection, so no query runs for it.
				return;
			}
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 선택한 자료 얻어오기
		/// </summary>
		private string GetRowKey(int _rowHandle)
		{
			// A negative handle, or a row that is not a DataRowView, yields null, which callers
			// treat as no selection.
			if (_rowHandle < 0)
			{
				return null;
			}

			DataRowView drv = this.dataGrid1.GetRow(_rowHandle) as DataRowView;

			if (drv == null)
			{
				return null;
			}

			// The key column name comes from m_dbObject rather than being written here.
			return drv.Row[this.m_dbObject.KeyField].ToString();
		}

		/// <summary>
		/// 전체/조회 자료 개수 표시
		/// </summary>
		private void RefreshDataCount()
		{
			// Shown with thousands separators: 12345 becomes '12,345'. Before the first count,
			// m_countAll shows as '-1'.
			this.txtDataCntAll.Text = this.m_countAll.ToString("#,##0");
			this.txtDataCntActive.Text = this.m_dtTable.Rows.Count.ToString("#,##0");
		}

		#endregion

		#region sheet 이벤트

		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			// Only left-button double clicks act.
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}
			
			if (this.m_BizMode == BizMode.SALE)
			{
				// On the tax column of a receipt list, a double click opens the tax invoice view
				// instead of editing.
				if (this.dataGrid1.CurrentColumn == this.col_taxno)
				{
					this.PrintTax();
					return;
				}

				this.btnEdit.PerformClick();
				return;
			}
			
			this.btnEdit.PerformClick();
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter 시 상세보기로 가게 한다.
			if (e.Key == Key.Enter)
			{
				// Enter is consumed here and opens the edit window for the focused row.
				e.Handled = true;
				this.btnEdit.PerformClick();
				return;
			}
		}

		#endregion

		#region 찾기 이벤트

		private void fbCustomers_AfterFind(object sender, bool succ)
		{
			// Picking a customer limits the project finder to that customer's projects and clears
			// any chosen project before requerying.
			if (GVar.ConfigDB.AddonProjectManage && sender == this.fbCustomers)
			{
				((ProjectFindWindow.Params)(this.fbProject.Parms)).CCode = this.fbCustomers.GetCodeToInt();
				this.fbProject.ClearTextAndCode();
			}
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void fbProject_AfterFind(object sender, bool succ)
		{
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		#endregion

		#region 자동입력 처리 명령

		/// <summary>
		/// 금액이 차이가 나는 경우 회원의 정보중, 받을금액(+가 안된 금액), 미수금을 수정한다.
		/// </summary>
		private bool Before_Customers_Update(int _ccode, double _total)
		{
			// Adds _total back onto the customer's balance for this view's mode: cur_arrear for
			// BUY, cur_recvbl for SALE. For example, deleting a receipt of 50,000 raises
			// cur_recvbl by 50,000. No affected row returns false.
			string strSql = string.Empty;

			if (this.m_BizMode == BizMode.BUY)
			{
				strSql = "UPDATE customers SET " +
						 " cur_arrear = cur_arrear + " + _total.ToString() + 
						 ", data_updated = data_updated" +
						 " where code = " + _ccode.ToString();
			}
			else if (this.m_BizMode == BizMode.SALE)
			{
				strSql = "UPDATE customers SET " +
						 " cur_recvbl = cur_recvbl + " + _total.ToString() + 
						 ", data_updated = data_updated" +	
						 " where code = " + _ccode.ToString();
			}

			if (strSql != string.Empty && GVar.Db.ExecuteNonQuery(strSql) <= 0)
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// 포인트금액 현황
		/// </summary>
		private bool Before_Customers_CurnPoint(int _ccode, double _dAddpt)
		{
			// Adds _dAddpt to cur_pt, and a negative value lowers it. With the shop add-on,
			// CustomerShopTable.SetShopCurPoint is then called for the customer.
			string strSql = string.Empty;

			//조건에 따라 고객 정보에서 현재포인트를 변경한다.
			//_addpt 가 0보다 크다면 +(적립) _addpt이 0보다 작다면 -(사용)
			strSql = "UPDATE customers SET " +
					 "  cur_pt  = cur_pt  + " + _dAddpt.ToString() +
					 ", data_updated = data_updated" +
					 " where code = " + _ccode.ToString();			//현재 수정하고자 하는 데이터의 거래처 코드를 조건으로 설정한다.

			if (strSql != string.Empty)
			{
				if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
				{
					return false;
				}

				if (GVar.ConfigDB.AddonShopManage == true)
				{
					CustomerShopTable.SetShopCurPoint(GVar.Db, _ccode.ToString());
				}
			}
			return true;
		}

		private void PrintTax()
		{
			// Maps the focused grid handle to the m_dtTable row.
			int _viewCurRowIdx = this.dataGrid1.GetListIndexByRowHandle(this.dataview.FocusedRowHandle);

			DataRow dr = this.m_dtTable.Rows[_viewCurRowIdx];
			// A null tax number is treated as 0, which means no invoice yet.
			int _taxno = (dr["taxnoreal"] == DBNull.Value) ? 0 : (int)dr["taxnoreal"];
			int _nidx = (int)dr["nidx"];

			var sourceUC = (MdiChildCommon)null;

			string _ccode = dr["ccode"].ToString();
			string _comp_name = dr["comp_name"].ToString();
			
			// Without an invoice the tax view gets the slip nidx twice and false. With one, it
			// gets nidx, the tax number and true. An open tax panel is reused with an extra true
			// argument; otherwise one is created by type name and shown first.
			if (_taxno == 0)
			{
				sourceUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("ReceiveTaxManageUC_"); 
				if (sourceUC != null)
				{
					((ReceiveTaxManageUC)sourceUC).SetResult(_nidx, _nidx, false, _ccode, _comp_name, true);
				}
				else
				{
					sourceUC = Activator.CreateInstance(Type.GetType("J3Main.ReceiveTaxManageUC")) as MdiChildCommon;
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(sourceUC);
					((ReceiveTaxManageUC)sourceUC).SetResult(_nidx, _nidx, false, _ccode, _comp_name);
				}
				return;
			}
			else
			{
				sourceUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("ReceiveTaxManageUC_"); 
				if (sourceUC != null)
				{
					((ReceiveTaxManageUC)sourceUC).SetResult(_nidx, _taxno, true, _ccode, _comp_name, true);
				}
				else
				{
					sourceUC = Activator.CreateInstance(Type.GetType("J3Main.ReceiveTaxManageUC")) as MdiChildCommon;
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(sourceUC);
					((ReceiveTaxManageUC)sourceUC).SetResult(_nidx, _taxno, true, _ccode, _comp_name);
				}
				return;
			}
		}

        /// <summary>
        /// Reloads the list with a reduced filter set: the login office always, the date range, the
        /// customer, offsets always excluded, and free-text search, ordered by nidx. It adds no
        /// shop order column and leaves m_countAll unchanged.
        /// </summary>
        public void RefreshBridgeSheetRow(int _iNidx, bool _bOneRowYn = true)
        {
            this.dataGrid1.SelectedItems.Clear();
            string sql = this.GetSqlSelect();
            string swhere = string.Empty;

            swhere += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);

            swhere += string.Format(" and m.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

            if (this.fbCustomers.Code != "")
            {
                if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
                    swhere += string.Format(" and m.ccode = {0}", this.fbCustomers.Code);
                else
                    swhere += string.Format(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            // Offsets are excluded here whatever the 상계자료조회 option says.
            swhere += string.Format(" AND m.dealtype <> {0}", 4);

            if (this.txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
                swhere += " AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";

            if (swhere != string.Empty)
            {
                sql += " WHERE" + swhere.Substring(4);
            }

            sql += " ORDER BY m.nidx";

            //데이터 조회 갯수를 제한한다.
            if (this.searchLimitBox.IsChecked)
            {
                sql = GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());
            }

            //메모리 해제 처리
            if (this.m_dtTable != null)
            {
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = GVar.Db.GetDataTable(sql);

            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] { "nidx" });
            this.dataGrid1.ItemsSource = this.m_dtTable;

            this.RefreshDataCount();
        }
        #endregion 자동입력 처리 명령

        private void cmbUsersType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed items is the first selection, so no query runs for it.
            if( e.RemovedItems.Count == 0)
            {
                return;
            }
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnrenew_Click(object sender, RoutedEventArgs e)
        {
            // Refills the manager-type combo, keeping the 'all' item at the top.
            FillComboBoxUtil.Fill(this.cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.ALL, null);
        }

        /// <summary>
        /// 상세검색 펼침 여부 - 이벤트 핸들러
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // The expander state is stored as text, and Window_Loaded reads it back with
            // bool.Parse.
            this.m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// 상세검색 펼침 여부 - 이벤트 핸들러
        /// </summary>
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

		/// <summary>
		/// 선택한 신용카드
		/// </summary>
		private void fbCRCard_AfterFind(object sender, bool succ)
		{
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 선택한 통장
		/// </summary>
		private void fbBankbook_AfterFind(object sender, bool succ)
		{
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 선택한 어음
		/// </summary>
		private void fbBNote_AfterFind(object sender, bool succ)
		{
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 검색어 입력 필드 - Enter 검색/
		/// </summary>
		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the search box runs the query and is marked handled.
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(this.btnQuery);
				e.Handled = true;
			}
		}

		/// <summary>
		/// 검색 설정 버튼 클릭
		/// </summary>
		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			// The setup window is shown next to its button. Its selection feeds GetSQL in
			// btnQuery_Click.
			this.m_FindSetupWindow.ShowDialog(this.btnFindSetup);
		}

		/// <summary>
		/// 회계전표 생성 이벤트
		/// </summary>
		private void btnAccount_Click(object sender, RoutedEventArgs e)
		{
			this.AutoAccountCreate();
		}

		/// <summary>
		/// 회계 전표 생성 업무로직
		/// </summary>
		private void AutoAccountCreate()
		{
			DataRowView drv;

			// Accounting entries are created only for selected rows.
			if (this.dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("회계전표를 생성할 데이터를 선택하여 주십시오.", Properties.Resources.Str01055);
				return;
			}

			// Handles are copied into a list before rows are unselected inside the loop. Rows with
			// a non-empty accountbook_code already have an accounting entry and are dropped from
			// the selection.
			List<int> dataHandles = new List<int>(this.dataGrid1.GetSelectedRowHandles());

			foreach (int drv_ in dataHandles)
			{
				if (this.dataGrid1.GetCellValue(drv_, "accountbook_code").ToString() != "")
				{
					this.dataGrid1.UnselectItem(drv_);
				}
			}

            // If every selected row already had an entry, the user is told the selection was
            // cleared, and nothing runs.
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("회계전표를 생성할 데이터를 선택하여 주십시오.\n이미 회계전표가 생성되어 있는경우는 선택이 자동해제됩니다.", Properties.Resources.Str01055);
                return;
            }

			if (MsgBox.ShowYesNo("정말 선택한 자료의 회계전표를 생성하시겠습니까?", "확인") == MessageBoxResult.No)
			{
				return;
			}

			ProgressDialog progress_dlg = new ProgressDialog();

			// The progress dialog is sized to the remaining selection and advanced once per row.
			progress_dlg.Show(this.Owner, Properties.Resources.Str06150, this.dataGrid1.SelectedItems.Count);

			foreach (object cdr in this.dataGrid1.SelectedItems)
			{
				drv = cdr as DataRowView;

				// After each successful entry the row is marked locally with code '1' and 반영, so
				// the list shows it without requerying and a later run skips it.
				if (AutoAccountCreate_Det(drv.Row["nidx"].ToString()))
				{
					drv.Row["accountbook_code"] = "1";
					drv.Row["accountbook_name"] = "반영";
				}

				progress_dlg.Increase();
			}

			progress_dlg.Close();

			FloatMsg.Show(Properties.Resources.Str04060, this, false);
		}

		/// <summary>
		/// 회계전표 생성 업무로직(nidx를 받아서 처리)
		/// </summary>
		private bool AutoAccountCreate_Det(string _sNidx)
		{
			// Loads the slip with its own column set, separate from GetSqlSelect, for SetAccount.
			string sql = string.Empty;
			DataTable dt = null;

			sql = "select ";
			sql += " m.nidx, m.dealdate, ";
			sql += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
			sql += " m.amount, m.total, m.dc, m.dealtype, ";
			sql += " m.fee, m.subcode, m.submemo, ";
			sql += " m.expiredate, m.charge_code, ";
			sql += " e3.name as charge_name, m.remarks, ";
			sql += " m.dealidx, m.input_type, ";
			sql += " m.billnote_code, bi.code as billnote_name, ";
			sql += " m.card_code, cc.name as card_name, ";
			sql += " m.bankbook_code, bb.name as bank_name, ";
			sql += " m.`savepoint`, ";
			sql += " m.usepoint, ";
			// oldtot = amount + dc + usepoint and oldpoint = usepoint - savepoint. For example,
			// amount 10,000, dc 500 and usepoint 300 give oldtot 10,800.
			sql += " m.amount + m.dc + m.usepoint as oldtot, ";
			sql += " m.usepoint - m.`savepoint` as oldpoint, ";
			sql += " m.gcode, ct.const_name as const_name, ";
			sql += " m.accountbook_code,";

			// 회계자료 위한 추가 -> 출금 테이블에는 칼럼이 존재하지 않는다.
			if (this.m_BizMode == BizMode.SALE)
			{
				// ret_pair_nidx, approvaltype and changemoney are selected only for SALE.
				sql += " m.ret_pair_nidx,";
				sql += " m.approvaltype,";
				sql += " m.changemoney,";
			}

			sql += " m.data_creator, e2.name as data_creator_name, ";
			sql += " m.data_updater, e3.name as data_updater_name, ";
			sql += " m.data_updated, m.data_created,";
			// Both balance columns are returned as net values of each other: cur_arrear -
			// cur_recvbl and the reverse.
			sql += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype";
			sql += string.Format(" from {0} m ", this.MainTable);
			sql += " inner join customers c on m.ccode = c.code ";
			sql += " left join employees e1 on m.data_updater = e1.code ";
			sql += " left join employees e2 on m.data_creator = e2.code ";
			sql += " left join employees e3 on m.charge_code = e3.code ";
			sql += " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
			sql += " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
			sql += " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
			sql += " LEFT JOIN constrt ct ON m.gcode = ct.code ";
			sql += " where m.nidx = " + _sNidx;

			dt = GVar.Db.GetDataTable(sql);

			// A missing or empty result returns false, and the caller leaves the row unmarked.
			if (dt == null)
			{
				return false;
			}

			if (dt.Rows.Count == 0)
			{
				return false;
			}

			RecvPayTable objManage = new RecvPayTable(GVar.Db);

			// An empty accountbook_code creates a new accounting entry; otherwise the existing one
			// is edited. The method returns true whenever the slip was found.
			if (dt.Rows[0]["accountbook_code"].ToString() == "")
			{
				objManage.SetAccount(GVar.Db, dt, this.m_BizMode, SaveMode.ADDNEW, -1, false, true);
			}
			else
			{
				objManage.SetAccount(GVar.Db, dt, this.m_BizMode, SaveMode.EDIT, -1, false, true);
			}

			return true;
		}

		/// <summary>
		/// Public entry that opens the add window at once and clears the first-add flag, so the
		/// render path does not open it a second time.
		/// </summary>
		public void AddAuto()
		{
			this.btnAdd.PerformClick();
			this.m_bFristAddYn = false;
		}


		private void cmbDealType__PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
		{
			// Only a normal popup close acts. Other close modes keep the current pickers and skip
			// the query.
			if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
			{
				// All payment-means pickers are hidden first, then shown again for the chosen deal
				// types.
				this.fbCRCard.Visibility = Visibility.Collapsed;
				this.fbBankbook.Visibility = Visibility.Collapsed;
				this.fbBNote.Visibility = Visibility.Collapsed;
				this.labCRCard.Visibility = Visibility.Collapsed;
				this.labBankbook.Visibility = Visibility.Collapsed;
				this.labBNote.Visibility = Visibility.Collapsed;
				this.labCredit.Visibility = Visibility.Collapsed;

				// With nothing selected, all pickers stay hidden and no query runs.
				if (this.cmbDealType_.SelectedItems.Count < 1)
				{
					return;
				}

				DataRowView drs = (DataRowView)this.cmbDealType_.SelectedItem;

				// Codes 1, 2 and 3 show the credit card, bankbook and bill note pickers. Several
				// can be visible, but btnQuery_Click applies only the first visible one in that
				// order.
				foreach (DataRowView drv in this.cmbDealType_.SelectedItems)
				{
					if (drv.Row.ItemArray[0].ToString() == "1")
					{
						this.fbCRCard.Visibility = Visibility.Visible;
						this.labCRCard.Visibility = Visibility.Visible;
					}
					else if (drv.Row.ItemArray[0].ToString() == "2")
					{
						this.fbBankbook.Visibility = Visibility.Visible;
						this.labBankbook.Visibility = Visibility.Visible;
					}
					else if (drv.Row.ItemArray[0].ToString() == "3")
					{
						this.fbBNote.Visibility = Visibility.Visible;
						this.labBNote.Visibility = Visibility.Visible;
					}
				}

				// 조회 이벤트 강제 발행
				ControlsUtil.PerformClick(this.btnQuery);

			}
		}

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window edits m_cfgForm directly.
            var optwin = new RecvPayManageOptionWindow(this.m_cfgForm, this.m_BizMode)
            {
                Owner = Window.GetWindow(this)
            };
            bool? result = optwin.ShowDialog();
            // Only a confirmed dialog reloads the first-add option.
            if (result == true)
            {
                isChecked[0] = bool.Parse(this.m_cfgForm.GetValue("입출금전표_입력창바로띄움", false.ToString()));
            }
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
			else
			{
				// The choice is saved so Window_Loaded can restore it.
				this.m_cfgForm.SetValue("CmbUserType", this.CmbUserType.SelectedIndex.ToString());
				// The query reruns only when an employee is chosen, because the type alone filters
				// nothing.
				if (fbEmployees.Code != string.Empty)
				{
					this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				}
			}
        }

		/// <summary>
		/// Choosing an employee reruns the query with the manager column picked in CmbUserType.
		/// </summary>
		private void fbEmployees_AfterFind(object sender, bool succ)
		{
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 등록방식이 가지고 있는 형제 메뉴를 다시 갱신 시킴
		/// </summary>
		private void RefreshSaleSaveUC()
		{
			string strBrotherMenuID = string.Empty;
			
			// The PC option 매출전표등록방식 picks which sibling entry view to refresh: '0' for
			// SaleSaveUC, any other value for SaleSaveUC2. Each is found by a tag that includes
			// the mode.
			if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")	// 등록방식형제
			{
				// Tag 로 접근하는 구조라서 매출매입이 따로 사용할 수 있도록 BizMode 를 따로 붙임
				strBrotherMenuID = string.Format("{0}_{1}", "SaleSaveUC", this.m_BizMode.ToString());
				SaleSaveUC SaleSaveUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(strBrotherMenuID, false) as SaleSaveUC;
				// Refreshed only when that panel is open and has a customer chosen, meaning a code
				// above 0. The first kind is also brought to the front.
				if (SaleSaveUC != null && GMod.ConvertToInt(SaleSaveUC.fbCustomer.Code) > 0)
				{
					((MainWindow)Application.Current.MainWindow).MdiChildShow(SaleSaveUC);
					SaleSaveUC.RefreshSumGridAll(GMod.ConvertToInt(SaleSaveUC.fbCustomer.Code));					
				}
			} 
			else //등록방식메모장
			{
				// Tag 로 접근하는 구조라서 매출매입이 따로 사용할 수 있도록 BizMode 를 따로 붙임
				strBrotherMenuID = string.Format("{0}_{1}", "SaleSaveUC2", this.m_BizMode.ToString());

				// The second kind refreshes its sums and balance without being activated.
				SaleSaveUC2 SaleSaveUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(strBrotherMenuID, false) as SaleSaveUC2;
				if (SaleSaveUC != null && GMod.ConvertToInt(SaleSaveUC.fbCustomer.Code) > 0)
				{
					SaleSaveUC.RefreshSumGridAll();
                    SaleSaveUC.RefreshBalance();
				}
			}
        }

        private void SetAddColumnCafe24()
        {
            // Adds an empty string column. The EDIT path of RefreshSheetRow checks that it is
            // missing first, because adding it twice throws.
            DataColumn dtc = new DataColumn("cafe24_ordno", typeof(string));
            dtc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dtc);
        }

        private void RefreshSheetCafe24Bigo(string _sWHR)
        {
            // Builds the shop order text per receipt: all remarks from receive_cafe24_bigo for the
            // slips the main query listed.
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " a.r_nidx,";
            // GROUP_CONCAT joins one slip's remarks in ascending order, separated by ', '.
            strSql += " GROUP_CONCAT(a.remarks ORDER BY a.remarks ASC SEPARATOR ', ') AS cafe24_ordno";
            strSql += " FROM receive_cafe24_bigo AS a";
            strSql += " INNER JOIN (SELECT ";
            strSql += " m.nidx";
            strSql += string.Format(" from {0} as m ", this.MainTable);
            strSql += " INNER JOIN customers as c ON m.ccode = c.code ";
            strSql += string.Format(" INNER JOIN {0} as d on (m.dealtype = d.code and d.cate_code = 6{1}) ", GMod.GetTransTable("code_dictionary"), GMod.GetTransWhr("d"));
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSql += " INNER JOIN constrt as g ON m.gcode = g.code ";
            }
            strSql += " LEFT JOIN employees as e3 ON m.charge_code = e3.code ";
            strSql += " LEFT JOIN billnote as bi ON m.billnote_code = bi.code ";
            strSql += " LEFT JOIN credit_card as cc on m.card_code = cc.nidx ";
            strSql += " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx ";
            strSql += " LEFT JOIN employees as e4 ON c.charge_code = e4.code ";
            if (this.b_loggubun.Visible == true)
            {
                strSql += " LEFT JOIN bank_log as bl ON m.nidx = bl.linkcode ";
                if (this.m_BizMode == BizMode.SALE)
                {
                    strSql += " AND bl.linktype = 1";
                }
                else
                {
                    strSql += " AND bl.linktype = 0";
                }
            }
            // _sWHR is the same string btnQuery_Click built, with its first four characters cut
            // off the same way. The subquery repeats the main query's joins so the m, c and bl
            // aliases used in it resolve.
            strSql += " WHERE" + _sWHR.Substring(4);
            // The inner GROUP BY lists each slip once even when joins repeat rows, and the outer
            // one groups remarks per slip.
            strSql += " GROUP BY m.nidx) AS b ON a.r_nidx = b.nidx";
            strSql += " GROUP BY a.r_nidx";

            DataTable dt = GVar.Db.GetDataTable(strSql);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            DataRow[] drs;
            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Each loaded row takes its text from the lookup by nidx. Rows with no remarks
                // keep DBNull.
                drs = dt.Select("r_nidx = " + dr["nidx"].ToString());
                if (drs.Length == 0)
                {
                    continue;
                }
                dr["cafe24_ordno"] = drs[0]["cafe24_ordno"].ToString();
            }

            // AcceptChanges stops the filled values from counting as pending edits.
            m_dtTable.AcceptChanges();
        }


        /// <summary>
        /// 본지사업무등록 자료유형 등록 등록시
        /// </summary>
        private bool Before_Office_Customers_Update(BizMode _bizmode, int _ccode, int _ocode, double _total)
        {
            // BUY updates the 'arrear' balance and SALE the 'recvbl' balance for the customer and
            // office. Any other mode changes nothing and returns true.
            switch (_bizmode)
            {
                case BizMode.BUY:
                    // 미수금 로직
                    return OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "arrear", _total);

                case BizMode.SALE:
                    // 채권금 로직
                    return OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "recvbl", _total);
            }
            return true;
        }

        /// <summary>
        /// 포인트금액 현황
        /// </summary>
        private bool Before_Office_Customers_CurnPoint(int _ccode, int _ocode, double _dAddpt)
        {
            // Point changes for the customer and office go to the 'pt' balance with the same
            // signed value.
            return OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "pt", _dAddpt);
        }

        public void RefreshSheetNidx(int _nidx)
        {
            // Loads only the given slip as the whole list and rebuilds the key. m_countAll stays
            // unchanged.
            string sql = string.Format("{0} WHERE m.nidx = {1}", this.GetSqlSelect(), _nidx);

            if (this.m_dtTable != null)
            {
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = GVar.Db.GetDataTable(sql);

            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] { "nidx" });

            this.dataGrid1.ItemsSource = this.m_dtTable;

            RefreshDataCount();

            // Stops the next render from replacing this one-row list with a full query.
            IsQueryCallRendered = false;
        }

        private void cmbCustomerCategory_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            // After a category choice the grid is unbound, so rows filtered by the old categories
            // are not shown. They come back on the next query, which adds the category join. The
            // counts stay as they were.
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                this.dataGrid1.ItemsSource = null;
            }
        }

        private void cmbCustomerCategory2_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                this.dataGrid1.ItemsSource = null;
            }
        }

        private void cmbCustomerCategory3_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                this.dataGrid1.ItemsSource = null;
            }
        }
    }
}
