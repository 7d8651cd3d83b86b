/*
 * Lists purchase lines that have no tax invoice yet and issues invoices for them, and lists issued
 * purchase invoices so they can be cancelled. In the waiting mode (rdoRePrn_Stand),
 * dataGrid1_Select shows buy_m/buy_d lines whose taxno is null, either as one row per customer and
 * tax type or as one row per line. In the issued mode (rdoRePrn_Take), dataGrid1 shows
 * buy_tax_m/buy_tax_d rows. Issuing starts in btnSave_Click, which copies the BuyTaxPrintWindow
 * choices into fields; InnerPrn, PrnTaxNO and BuyPrn_Check_New then write headers, details and
 * taxno links, and InsertAccountbook_Det can post one account-book voucher per invoice. Cancelling
 * runs UnPrnTaxNO and DeleteTax, which undo those writes in reverse order. Filter choices persist
 * through m_cfgForm, most filter changes re-raise btnQuery's click, and SetResult lets other
 * panels drive the screen through one-shot fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BuyTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    [DesignTimeVisible(false)]
    public partial class BuyTaxManageUC : MdiChildCommon
    {
        // 필드
        private string m_uuid = string.Empty;
        /// <summary>
        /// One-shot master filter set by SetResult. While it is not -1, the next Take query filters
        /// on that prnsn and the next waiting query filters on that a.midx, and each of them resets
        /// it to -1, so the following query falls back to the normal filters.
        /// </summary>
        private int m_key_code = -1;
        /// <summary>
        /// Purchase master handed in by SetResult. BuyDataRefresh compares it with the master shown
        /// in other open panels and refreshes only those that display it; -1 means no panel is
        /// refreshed.
        /// </summary>
        private int m_BuyMastNO = -1;
        /// <summary>
        /// Copied from m_BuyMastNO in SetResult. While it is not -1, BuyPrn_Check_New limits its
        /// taxno update to this one master instead of the date range and office. Any query built
        /// while m_key_code is -1 resets it, so only the first query after SetResult keeps it.
        /// </summary>
        private int m_BuyMastUpdateNo = -1;
        /// <summary>
        /// Written as etax_appv_no in each new buy_tax_m header. btnSave_Click sets a ten-digit
        /// string for the electronic choice and an empty string otherwise. The Take query's
        /// publishtype column and the cmbPublishType filter tell the two apart only by whether this
        /// column is empty.
        /// </summary>
        private string m_iEtax = string.Empty;
        /// <summary>
        /// Remarks typed in BuyTaxPrintWindow. PrnTaxNO passes them through GMod.CnvSQLData before
        /// putting them into the header insert.
        /// </summary>
        private string m_Bigo = string.Empty;
        private string m_Title_Name = string.Empty;

        /// <summary>
        /// Period handed in by SetResult as text parsed with DateTime.Parse. Window_Loaded uses it
        /// once instead of the current month and then clears it, so a later load falls back to the
        /// month default.
        /// </summary>
        private string m_sPaDate = string.Empty;
        private string m_ePaDate = string.Empty;

        /// <summary>
        /// Used for GetLastID right after each buy_tax_m insert, which gives the new header's midx,
        /// and for KeyField in GetRowKey.
        /// </summary>
        private SaleTaxTable m_dbObject;
        /// <summary>
        /// Data behind dataGrid1 in the issued mode. RefreshSheet_Take gives it the primary key
        /// mkey, and UnPrnTaxNO needs that key to remove cancelled rows through DataRowDelete.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Per-user settings for this form, keyed by the class name. Almost every filter control
        /// saves to it and restores from it.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form configuration's ID. Both grids are styled from
        /// it and save their layouts back when the panel closes.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Data behind dataGrid1_Select in the waiting mode. It stays null until the first waiting
        /// query runs, which btnSave_Click checks before issuing. PrnTaxNO and Delete_Selected
        /// remove issued rows from it by mkey.
        /// </summary>
        private DataTable m_dtTable_Select;

        /// <summary>
        /// Set to true by RefreshSheet_Sum_New and to false by RefreshSheet_Detail_New. PrnTaxNO
        /// reads it to choose each detail line's dealdate, so it must match the grid that is
        /// currently shown.
        /// </summary>
        private bool m_bPrnSum = false;                         // 매출계산서 합계 Yn
        private int m_iCard_yn = 0;                             // 내역서 종이, 카드, 현금영수증 발행
        private int m_iRecveid_yn = 0;                          // 내역서 정구, 영수 발행
        /// <summary>
        /// Issue date from BuyTaxPrintWindow. It becomes every new header's writedate, and in
        /// summary mode also the detail dealdate when m_bDealdate_Issue is set.
        /// </summary>
        private DateTime m_dWritedate;                          // 작성일자

        /// <summary>
        /// In summary mode this wins over m_bDealdate_Issue. When both are set, the chosen date in
        /// m_dDealdate is written, not the issue date.
        /// </summary>
        private bool m_bDealdate_yn = false;                    // 매출일자 업체지정 사용여부
        private DateTime m_dDealdate;                           // 매출일자 업체지정 매출일자

        private bool m_bDealdate_Issue = false;                 // 매출일자를 발행일자를 사용 할거 인지?

        /// <summary>
        /// While this is false, SelectSumView writes zeros instead of reading the selection. The
        /// code switches it off around each DataRowDelete, so selection-change events raised during
        /// row removal do not sum the rows being deleted.
        /// </summary>
        private bool m_bSelectSumViewYn = true;                 // 대기 그리드 목록의 선택시 합계 출력 yn

        /// <summary>
        /// Set by SetResult when the panel has not been shown yet. Window_ContentRendered then runs
        /// SetResultNoFirst once and clears the flag.
        /// </summary>
        private bool m_bSetResultFirstYn = false;

        /// <summary>
        /// Read from the PC configuration at issue time in btnSave_Click.
        /// </summary>
        private int m_iTaxclassification = 0;

        private CustomersFindWindow.Params m_parm_cust;          // 거래처 찾기 윈도우 옵션변수
        /// <summary>
        /// Set_Form turns this off while it sets cmbOffice itself. This stops
        /// cmbOffice_SelectionChanged from clearing the chosen customer and starting a second
        /// query.
        /// </summary>
        private bool m_ChangeOcodeSearchYn = true;               // 거래처 찾기 ocode 변경시 상관

        /// <summary>
        /// Assigned only for the two database users checked in the constructor. Every use in this
        /// class sits behind the same check, so the field is never read while it is null.
        /// </summary>
        private modAmaranth10 m_ModAmaranth10;                               // 아마란스10 모듈

        // 생성자
        public BuyTaxManageUC()
        {
            InitializeComponent();

            // Bound to the application-wide connection GVar.Db, the same connection that every
            // query in this class uses.
            this.m_dbObject = new SaleTaxTable(GVar.Db);
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid configuration hangs off the form configuration's ID, so both grids and the
            // form share one settings owner.
            this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            this.m_parm_cust = new CustomersFindWindow.Params();

            // The same two-user condition guards every later call on m_ModAmaranth10, so this
            // branch and those calls must change together.
            if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002")
            {
                this.m_ModAmaranth10 = modAmaranth10.Instance;
            }
        }

        // 이벤트 핸들러
        /// <summary>
        /// Window 이벤트 - 화면이 로딩될 때 발생합니다.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ////////////////////////////////////////////////////////
            // 공통주석[단독윈도우 공통]: ( < GVar.MainModu...sageView 을 사용한다면 제거 )
            if (!LoadedCommon(m_cfgForm))
            {
                // If LoadedCommon fails, the panel closes before any control is filled, so none of
                // the restore code below runs.
                Close();
                return;
            }
            ////////////////////////////////////////////////////////
            // 범용주석[MjFindBox 컨트롤 사용시]: ( < 를 순차적으로 TextBuilder로 변환하여 활성시키고 값과 예제를 채우시오 )
            this.m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            // The customer finder is limited to the login office and purchase mode. Multi-select
            // lets fbCustomers return ResultMutiCode, which the queries paste after the customer
            // column.
            this.m_parm_cust.BizMode = BizMode.BUY;
            this.m_parm_cust.IsAllowMultiSelect = true;
            this.fbCustomers.Parms = this.m_parm_cust;
            ////////////////////////////////////////////////////////

            if (this.m_sPaDate == string.Empty)
            {
                // Moves the start date to day 1 of its month by subtracting Day - 1 days. For
                // example, day 17 moves back 16 days to day 1.
                this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(1 - this.dtpDate.SelectedDate1.Day);
                // Adds a month, then subtracts the day number of that later date, which lands on
                // the last day of the original month. For example, the 31st plus a month clamps to
                // the 30th of a 30-day month, and subtracting 30 days gives the 31st again. The
                // 15th becomes the 15th of the next month, and subtracting 15 days gives the
                // original month's last day.
                this.dtpDate.SelectedDate2 = this.dtpDate.SelectedDate2.AddMonths(1).AddDays(-this.dtpDate.SelectedDate2.AddMonths(1).Day);
            }
            else
            {
                // This branch runs when SetResult ran before the panel loaded. Clearing the stored
                // text afterwards makes the period a one-time override.
                this.dtpDate.SelectedDate1 = DateTime.Parse(this.m_sPaDate);
                this.dtpDate.SelectedDate2 = DateTime.Parse(this.m_ePaDate);
                this.m_sPaDate = string.Empty;
                this.m_ePaDate = string.Empty;
            }


            // Each group combo restores its saved category value. When nothing was saved, the
            // default "-1" is used, and the query filters only apply when SelectedIndex is above
            // 0.
            FillComboBoxUtil.Fill(this.cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            FillComboBoxUtil.Fill(this.cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(this.cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

            // The two branches differ only in the second argument given to
            // OfficesTable.GetFillComboBoxData. In both, the login office is preselected and an
            // "all" entry is on top at index 0.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Index 0 filters on charge_code and index 1 on charge_code2 in both the Take and
            // waiting queries. The saved index goes through int.Parse, so the stored value must be
            // numeric.
            List<KeyValuePair<int, string>> list2 = new List<KeyValuePair<int, string>>();
            list2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            list2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            this.CmbUserType.ItemsSource = list2;
            this.CmbUserType.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("CmbUserType", "0").ToString());


            // Each radio is only turned on when its saved value is "True". If neither was saved,
            // the XAML default selection stays, and Set_Form below reads whichever is checked.
            if (this.m_cfgForm.GetValue("rdoRePrn_Take", false.ToString()) == true.ToString())
            {
                rdoRePrn_Take.IsChecked = true;
            }
            if (this.m_cfgForm.GetValue("rdoRePrn_Stand", false.ToString()) == true.ToString())
            {
                rdoRePrn_Stand.IsChecked = true;
            }

            // This and the following blocks all restore a combo index the same way: a missing or
            // non-numeric saved value becomes 0. For example, a saved "abc" fails TryParse and
            // selects the first item.
            int iResult = 0;
            if (!int.TryParse(this.m_cfgForm.GetValue("발행구분", "0"), out iResult))
            {
                iResult = 0;
            }
            this.cmbPublishType.SelectedIndex = iResult;

            iResult = 0;
            if (!int.TryParse(this.m_cfgForm.GetValue("정렬구분", "0"), out iResult))
            {
                iResult = 0;
            }
            this.cmbOrderType.SelectedIndex = iResult;

            iResult = 0;
            if (!int.TryParse(this.m_cfgForm.GetValue("cmb0Skip", "0"), out iResult))
            {
                iResult = 0;
            }
            this.cmb0Skip.SelectedIndex = iResult;

            iResult = 0;
            if (!int.TryParse(this.m_cfgForm.GetValue("정렬차순", "0"), out iResult))
            {
                iResult = 0;
            }
            this.cmbOrderIng.SelectedIndex = iResult;

            iResult = 0;
            if (!int.TryParse(this.m_cfgForm.GetValue("정렬구분_P", "0"), out iResult))
            {
                iResult = 0;
            }
            this.cmbOrderType_p.SelectedIndex = iResult;

            iResult = 0;
            if (!int.TryParse(this.m_cfgForm.GetValue("정렬차순_P", "0"), out iResult))
            {
                iResult = 0;
            }
            this.cmbOrderIng_p.SelectedIndex = iResult;

            // Restores summary or detail view for the waiting grid. The Sum check wins when both
            // were saved as "True". SetResult repeats this read because it can run before or after
            // loading.
            if (this.m_cfgForm.GetValue("rdoGrid_Sum", false.ToString()) == true.ToString())
            {
                rdoGrid_Sum.IsChecked = true;
            }
            else if (this.m_cfgForm.GetValue("rdoGrid_Detail", false.ToString()) == true.ToString())
            {
                rdoGrid_Detail.IsChecked = true;
            }

            // The expander handlers save IsExpanded as "True" or "False", which bool.Parse
            // accepts. Any other stored text would throw here.
            this.expander1.IsExpanded = bool.Parse(this.m_cfgForm.GetValue("expander1", false.ToString()));


            // Both taxptype combos share this list. The keys match the c.taxptype values decoded
            // by the CASE in the queries. The -1 entry sits at index 0, and the filters only apply
            // above index 0, so it means no filter. Key 4 is absent because the waiting queries
            // always exclude taxptype 4.
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(-1, Properties.Resources.Str00428));
            items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00396));
            items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02435));
            items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str08041));
            items.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str08042));
            items.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str14089));
            cmbTaxptype_Take.ItemsSource = items;
            this.cmbTaxptype_Take.DisplayMemberPath = "Value";
            this.cmbTaxptype_Take.SelectedValuePath = "Key";

            cmbTaxptype_Stand.ItemsSource = items;
            this.cmbTaxptype_Stand.DisplayMemberPath = "Value";
            this.cmbTaxptype_Stand.SelectedValuePath = "Key";

            // Restores the checkbox from the same configuration key that BuyPrn_Check_New reads.
            // When it is set, the waiting queries report taxable lines with zero VAT as tax_yn 0.
            this.chkNoTaxChangeYn.IsChecked = bool.Parse(this.m_cfgForm.GetValue("매입세금계산서관리_부가세0원_면세_과세품일때", false.ToString()));
            
            // Must run after the mode radios are restored, because Set_Form reads rdoRePrn_Take
            // and rdoRePrn_Stand to choose the layout, the enabled buttons and the office.
            this.Set_Form();

            ////////////////////////////////////////////////////////
            // 공통주석[스프레드 사용시]: ( < 를 제거 )
            this.InitSpread();
            ////////////////////////////////////////////////////////
        }

        /// <summary>
        /// MjDataGrid 초기화 - 처음 한번만 실행합니다.
        /// </summary>
        private void InitSpread()
        {
            #region dataGrid
            // Both grids use multi-select, because issuing and cancelling work on SelectedItems.
            // Decimal places come from the database configuration, quantity and price each with
            // their own setting.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT, MjDataGrid.CustomSummaryType.None);

            // The creator and updater columns show employee names through these lookup lists
            // instead of raw codes.
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true);

            // Group summaries appear per group header. dataGrid1 is grouped by prnsnview, so each
            // invoice shows its own quantity and amount totals.
            dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum);

            // Grand totals over all rows of the issued list.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum);
            #endregion

            #region dataGrid1_Select : 전자세금계산서 발행 내용
            // The waiting grid is grouped by comp_name_real after each query, so these group sums
            // give per-customer totals next to the selection totals that SelectSumView shows.
            this.dataGrid1_Select.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1_Select.AddGroupSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1_Select.AddGroupSummary("vat", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1_Select.AddGroupSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum);

            this.dataGrid1_Select.AddTotalSummary("qty", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1_Select.AddTotalSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1_Select.AddTotalSummary("vat", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1_Select.AddTotalSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum);

            this.dataGrid1_Select.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT, MjDataGrid.CustomSummaryType.None);
            this.dataGrid1_Select.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true);
            this.dataGrid1_Select.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            this.dataGrid1_Select.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            this.dataGrid1_Select.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            this.dataGrid1_Select.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            #endregion

        }

        /// <summary>
        /// Window 이벤트 - 화면이 활성화될 때 (한번만) 발생합니다.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            ////////////////////////////////////////////////////////
            // 공통주석[조회만 있는 폼]: (GV)조회 권한이 있는지 체크하고 권한이 없다면 자동으로 창을 닫기
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // Closes the panel when the user has no view-or-use right for this class. The
                // deferred SetResult below then never runs.
                Close();
                return;
            }
            ////////////////////////////////////////////////////////
            ////////////////////////////////////////////////////////
            // 페이지별: 폼 최초 로딩시 제어할 위치로 포커스 변경
            this.dtpDate.Focus();
            ////////////////////////////////////////////////////////
            if (m_bSetResultFirstYn)
            {
                // Completes a SetResult call that arrived before the panel was rendered. Running
                // it here, after loading, ensures the combos and grids exist when it queries and
                // clicks save.
                this.SetResultNoFirst();
                this.m_bSetResultFirstYn = false;
            }
        }

        /// <summary>
        /// Window 이벤트 - 화면을 닫을 때 발생합니다.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ////////////////////////////////////////////////////////
            // 공통주석[단독윈도우 공통]: ( < GVar.MainModu...sageView 을 사용한다면 제거 )
            ClosingCommon(m_cfgForm);
            ////////////////////////////////////////////////////////

            ////////////////////////////////////////////////////////
            // 공통주석[스프레드 사용시]: ( < 를 제거 )
            this.dataGrid1.MjSaveLayout();
            // Both grids save their layouts into the shared grid configuration from the
            // constructor.
            this.dataGrid1_Select.MjSaveLayout();
            ////////////////////////////////////////////////////////
        }

        /// <summary>
        /// Window 이벤트 - 키보드가 눌려 졌을 때 발생합니다.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ////////////////////////////////////////////////////////
            // 공통주석[버튼클릭 단축키]
            // ESC = ESC, F1 = F1, F2 = F2 ... F12 = F12
            switch (e.Key)
            {
                // F2 save, F4 delete, F5 query, F7 print, F8 Excel and Esc close all go through
                // the buttons, so each button's enabled state and checks still apply. A key
                // pressed with any modifier breaks out unhandled and passes on.
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;
                    break;
            }
            ////////////////////////////////////////////////////////
        }

        /// <summary>
        /// 버튼[PUSH] - 클릭했을 때 발생합니다.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // m_dtTable_Select is null until a waiting query has run, so issuing before any query
            // shows a message instead of failing.
            if (m_dtTable_Select == null)
            {
                MessageBox.Show(Properties.Resources.Str05649, Properties.Resources.Str01055);
                return;
            }

            if (this.dataGrid1_Select.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05652, Properties.Resources.Str01055);
                return;
            }

            double salt = 0;
            double vat = 0;
            foreach (DataRowView dr in this.dataGrid1_Select.SelectedItems)
            {
                salt = salt + Convert.ToDouble(dr.Row["sup_amt"]);
                vat = vat + Convert.ToDouble(dr.Row["vat"]);
            }


            BuyTaxPrintWindow frmPrn = new BuyTaxPrintWindow();
            frmPrn.Owner = this.Owner;
            frmPrn.d_SumAmt = salt;
            frmPrn.d_SumVat = vat;
            // Closing the dialog without a true result cancels the issue. Nothing has been written
            // to the database at this point.
            bool? result = frmPrn.ShowDialog();

            if (result == null || result == false)
            {
                return;
            }

            // Only M_iResult 1 continues. Any other result leaves all issue fields unchanged and
            // writes nothing.
            if (frmPrn.M_iResult == 1)
            {
                m_dWritedate = (DateTime)frmPrn.dtpWriteDate.EditValue;
                m_Bigo = frmPrn.txtRemarks.Text;

                // recved_yn becomes 0 for the charge choice and 1 for the receipt choice. If
                // neither radio is checked, the previous value in m_iRecveid_yn is kept.
                if (frmPrn.rdoBillType_Charge.IsChecked == true)
                {
                    m_iRecveid_yn = 0;
                }
                else if (frmPrn.rdoBillType_Receipt.IsChecked == true)
                {
                    m_iRecveid_yn = 1;
                }

                // card_yn is 0 for both the electronic and the paper choice. They differ only in
                // m_iEtax, so the Take query shows the first as electronic and the second as paper
                // by whether etax_appv_no is empty.
                if (frmPrn.rdoEtax.IsChecked == true)
                {
                    m_iCard_yn = 0; //종이
                    m_iEtax = "0000000000";
                }
                else if (frmPrn.rdoPaper.IsChecked == true)
                {
                    m_iCard_yn = 0; //종이
                    m_iEtax = string.Empty;
                }
                else if (frmPrn.rdoCard.IsChecked == true)
                {
                    m_iCard_yn = 1; //카드
                    m_iEtax = string.Empty;
                }
                else if (frmPrn.rdoCash.IsChecked == true)
                {
                    m_iCard_yn = 2; //현금영수증
                    m_iEtax = string.Empty;
                }
                
                // When the customer deal date is chosen, m_dDealdate is taken from the dialog.
                // Otherwise m_dDealdate keeps any earlier value, which PrnTaxNO then ignores.
                this.m_bDealdate_yn = (bool)frmPrn.chkDealDateCust.IsChecked;
                if (this.m_bDealdate_yn)
                {
                    this.m_dDealdate = frmPrn.dtpDealdate.DateTime;
                }

                if (frmPrn.rdoDealDate_Issue.IsChecked == true)
                {
                    m_bDealdate_Issue = true;
                }
                else
                {
                    m_bDealdate_Issue = false;
                }

                // The configuration value is parsed with int.Parse, so it must be numeric.
                this.m_iTaxclassification = int.Parse(GVar.ConfigPC.GetValue("세금계산서회계_세무구분(매입)", "0"));

                this.InnerPrn();

                // After issuing, the error table gathered by m_ModAmaranth10 during voucher
                // posting is shown. It only exists for the two database users that created it.
                if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002")
                {
                    m_ModAmaranth10.ShowErrDataTable(this.Owner);
                }
            }
        }

        /// <summary>
        /// Prints whichever grid the current mode shows. The "(GV)PrintYn" right is checked first,
        /// and printing stops with a message without it.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // The issued mode prints dataGrid1 and the waiting mode prints dataGrid1_Select, both
            // landscape with the office name in the header.
            if (rdoRePrn_Take.IsChecked == true)
            {
                MjDataGridPrintContent printContent = new MjDataGridPrintContent();
                printContent.Header.Title = this.Title;
                printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                printContent.Header.RightText = Properties.Resources.Str01932;     //조회기간: 
                printContent.IsLandscape = true;
                this.dataGrid1.PrintDialog(printContent, false, null, true); //매출,매입내역 출력
            }
            else
            {
                MjDataGridPrintContent printContent = new MjDataGridPrintContent();
                printContent.Header.Title = this.Title;
                printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                printContent.Header.RightText = Properties.Resources.Str01930;     //출력일시: 
                printContent.IsLandscape = true;
                this.dataGrid1_Select.PrintDialog(printContent, false, null, true); //매출,매입전송대기내역 출력
            }
        }

        /// <summary>
        /// Exports the grid of the current mode, using the same Take-or-waiting choice as printing.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            if (rdoRePrn_Take.IsChecked == true)
            {
                GMod.ExportToExcel(this.dataGrid1, false);
            }
            else
            {
                GMod.ExportToExcel(this.dataGrid1_Select, false);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs one issue pass: validation, then PrnTaxNO, then cleanup and refresh on success. It
        /// returns true only when PrnTaxNO succeeded, and the wait cursor is reset on every path.
        /// </summary>
        private bool InnerPrn()
        {
            this.Cursor = Cursors.Wait;
            bool succ = false;

            // Validation failure returns false before anything is written, after resetting the
            // cursor.
            if (!this.InnerPrn_Validate())
            {
                this.Cursor = Cursors.Arrow;
                return succ;
            }

            // On failure only a message is shown, and the grid keeps the rows that PrnTaxNO has
            // not already removed.
            if (!this.PrnTaxNO())
            {
                succ = false;
                FloatMsg.Show(Properties.Resources.Str05663, this);
            }
            else
            {
                succ = true;
                // Delete_Selected removes whatever selected rows are still in the table.
                // BuyDataRefresh then reloads any open purchase panel that shows m_BuyMastNO.
                Delete_Selected();
                this.BuyDataRefresh();
                FloatMsg.Show(Properties.Resources.Str05650, this);
            }

            this.Cursor = Cursors.Arrow;

            return succ;
        }

        /// <summary>
        /// Rejects the whole issue if any selected row is marked taxable (tax_yn "1") with zero VAT
        /// and a nonzero total. For example, tot_amt 10000 with vat 0 blocks the issue. With
        /// chkNoTaxChangeYn checked, the queries already report such rows as tax_yn 0, so they
        /// pass.
        /// </summary>
        private bool InnerPrn_Validate()
        {
            foreach (DataRowView _dr in this.dataGrid1_Select.SelectedItems)
            {
                if (_dr.Row["tax_yn"].ToString() == "1" && double.Parse(_dr.Row["vat"].ToString()) == 0 && double.Parse(_dr.Row["tot_amt"].ToString()) != 0)
                {
                    MessageBox.Show(Properties.Resources.Str05664, Properties.Resources.Str01055);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Refreshes other open panels that show the purchase master m_BuyMastNO, so they pick up
        /// its new or cleared taxno. Nothing happens while m_BuyMastNO is -1.
        /// </summary>
        private void BuyDataRefresh()
        {
            MdiChildCommon panel = null;

            // The registration-mode setting decides which entry panel type exists: "0" uses
            // SaleSaveUC, and any other value uses SaleSaveUC2. SendDataChangedMsg and the row
            // double-click branch on the same key.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")     // (1개 차변 다건 대변)
            {
                panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName("SaleSaveUC_BUY");
                // SaleSaveUC holds one master, so it is refreshed only when its MasterIndex equals
                // m_BuyMastNO.
                if (panel != null && m_BuyMastNO != -1 && m_BuyMastNO == ((SaleSaveUC)panel).MasterIndex)
                {
                    ((SaleSaveUC)panel).RefreshDataTable(m_BuyMastNO);
                }
            }
            else  // (1건거래 100건 상세)
            {
                panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_BUY");
                // SaleSaveUC2 can hold several masters, so it is asked with IsExistMidx whether it
                // contains this one.
                if (panel != null && m_BuyMastNO != -1 && ((SaleSaveUC2)panel).IsExistMidx(m_BuyMastNO))
                {
                    ((SaleSaveUC2)panel).RefreshDataTable(m_BuyMastNO);
                }
            }


            // The immediate-tax panel is refreshed on the same MasterIndex match, whichever
            // registration mode is set.
            panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName("SaleImmdTaxManageUC_BUY");
            if (panel != null && m_BuyMastNO != -1 && m_BuyMastNO == ((SaleImmdTaxManageUC)panel).MasterIndex)
            {
                ((SaleImmdTaxManageUC)panel).RefreshDataTable(m_BuyMastNO);
            }
        }




        /// <summary>
        /// 외부화면에서 RESULT 한 경우 실행.
        /// </summary>
        /// <param name="iBuyMastNO"></param>
        /// <param name="iMidx"></param>
        /// <param name="bPrnResult"></param>
        /// <param name="sCcode"></param>
        /// <param name="sCompName"></param>
        /// <param name="bPanelYn"></param>
        /// <param name="_sPaDate"></param>
        /// <param name="_ePaDate"></param>
        public void SetResult(int iBuyMastNO = -1, int iMidx = -1, bool bPrnResult = false, string sCcode = "", string sCompName = "", bool bPanelYn = false, string _sPaDate = "", string _ePaDate = "", bool bImmdYn = false)
        {

            // The grid mode is read again from configuration here, because SetResult can be called
            // on a panel that has already loaded.
            if (this.m_cfgForm.GetValue("rdoGrid_Sum", false.ToString()) == true.ToString())
            {
                rdoGrid_Sum.IsChecked = true;
            }
            else if (this.m_cfgForm.GetValue("rdoGrid_Detail", false.ToString()) == true.ToString())
            {
                rdoGrid_Detail.IsChecked = true;
            }

            // All three master fields are set together. m_key_code narrows the next query, and
            // m_BuyMastUpdateNo narrows the taxno update when that query's rows are issued.
            m_key_code = iMidx;
            m_BuyMastNO = iBuyMastNO;
            m_BuyMastUpdateNo = m_BuyMastNO;

            // Presets the customer filter when a caller passes a customer code, so the query below
            // is narrowed to it.
            if (sCcode != "")
            {
                this.fbCustomers.SetTextCode(sCcode, sCompName);
            }

            // When bPrnResult is false, the caller wants the waiting lines issued. The period is
            // stored for Window_Loaded if the panel is not loaded yet, and also applied to dtpDate
            // now.
            if (bPrnResult == false)
            {
                m_sPaDate = _sPaDate;
                m_ePaDate = _ePaDate;

                if (m_sPaDate != string.Empty)
                {
                    this.dtpDate.SelectedDate1 = DateTime.Parse(m_sPaDate);
                    this.dtpDate.SelectedDate2 = DateTime.Parse(m_ePaDate);
                }

                // bPanelYn says the panel is already shown. Then the issue runs at once and the
                // stored period is cleared. Otherwise Window_ContentRendered runs it through
                // m_bSetResultFirstYn.
                if (bPanelYn)
                {
                    SetResultNoFirst();
                    m_sPaDate = string.Empty;
                    m_ePaDate = string.Empty;
                }
                else
                {
                    m_bSetResultFirstYn = true;
                }

            }
            else
            {
                // When bPrnResult is true, the screen switches to the issued list, which the next
                // query narrows to invoice m_key_code. The mode is saved so that Set_Form and a
                // later load agree with the radios.
                this.rdoRePrn_Take.IsChecked = true;

                m_cfgForm.SetValue("rdoRePrn_Stand", "False");
                m_cfgForm.SetValue("rdoRePrn_Take", "True");
                this.Set_Form();

                // bImmdYn picks immd_yn 1 through rdoBill_Random and 0 through rdoBill_General.
                // These radios filter the Take query.
                if (bImmdYn)
                {
                    this.rdoBill_Random.IsChecked = true;
                }
                else
                {
                    this.rdoBill_General.IsChecked = true;
                }

                // RaiseEvent runs btnQuery_Click synchronously, so the grid is already reloaded
                // when SelectAll runs.
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

                // Selects every row of the reloaded list. BeginSelection/EndSelection group the
                // selection changes into one update.
                this.dataGrid1.BeginSelection();
                this.dataGrid1.SelectAll();
                this.dataGrid1.EndSelection();
            }
        }

        /// <summary>
        /// Switches to the waiting mode, queries, selects all rows and then clicks save. The caller
        /// therefore lands directly in BuyTaxPrintWindow for the lines of the handed-over master.
        /// </summary>
        private void SetResultNoFirst()
        {
            this.rdoRePrn_Stand.IsChecked = true;

            m_cfgForm.SetValue("rdoRePrn_Stand", "True");
            m_cfgForm.SetValue("rdoRePrn_Take", "False");
            this.Set_Form();

            // With m_key_code still set, this query is limited to that master and consumes
            // m_key_code while m_BuyMastUpdateNo is kept.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

            this.dataGrid1.BeginSelection();
            this.dataGrid1.SelectAll();
            this.dataGrid1.EndSelection();

            this.dataGrid1_Select.BeginSelection();
            this.dataGrid1_Select.SelectAll();
            this.dataGrid1_Select.EndSelection();

            // m_dtTable_Select is not null here, because the waiting query above has just run.
            // With no rows, no dialog opens.
            if (m_dtTable_Select.Rows.Count > 0)
            {
                btnSave.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }

            this.Focus();
        }

        /// <summary>
        /// 발행하고 지워줌
        /// </summary>
        private void Delete_Selected()
        {
            // Collects the mkey of each selected row into a comma list before deleting anything,
            // so the loop over SelectedItems does not run while rows are being removed. For
            // example, selected keys 3, 7 and 9 give "3,7,9", with no comma after the last key.
            string sCkey = string.Empty;
            int iCount = 0;

            if (this.dataGrid1_Select.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (DataRowView drv in this.dataGrid1_Select.SelectedItems)
            {
                iCount++;
                if (iCount == this.dataGrid1_Select.SelectedItems.Count)
                {
                    sCkey = sCkey + string.Format("{0}", drv.Row["mkey"].ToString());
                }
                else
                {
                    sCkey = sCkey + string.Format("{0},", drv.Row["mkey"].ToString());
                }

            }

            // DataRowDelete removes by the primary key mkey set on m_dtTable_Select. The sum view
            // is paused around each removal.
            string[] arrSplit = sCkey.Split(',');
            for (int i = 0; i < arrSplit.Length; i++)
            {
                m_bSelectSumViewYn = false;
                GVar.Db.DataRowDelete(m_dtTable_Select, arrSplit[i]);
                m_bSelectSumViewYn = true;
            }
        }

        //마감에 필요한 프로시저를 넣을 수 없어 직접 쿼리문 작성
        private bool PrnTaxNO()
        {
            // Writes one invoice header per run of consecutive selected rows that share the same
            // customer code, dealdate and tax_name, with a detail line for each row. Each row's
            // source buy_d lines are linked to the header through BuyPrn_Check_New. It returns
            // false on the first failed insert or update. Otherwise it returns true after removing
            // the issued rows from the grid and, if configured, posting vouchers.
            bool succ = false;
            int iTempCode, iCode;
            string sTempGubun, sGubun, sDealDate, sTempTaxName, sTaxName;
            int iSeq;

            string sothercode = string.Empty;
            string query = string.Empty;
            double pqty = 0;
            double pprice = 0;
            double psup_amt = 0;
            double pvat = 0;
            double ptot_amt = 0;
            int iNewCode;
            string _sqlCommand = string.Empty;

            string _smidx = string.Empty;

            iTempCode = -1;
            sTempGubun = "";
            sDealDate = "";
            sTempTaxName = "";
            iSeq = 0;
            iNewCode = 0;

            foreach (DataRowView dr in this.dataGrid1_Select.SelectedItems)
            {
                // All numeric cells are parsed from their text, so every selected row must have
                // numeric code, qty, price, sup_amt, vat and tot_amt.
                iCode = int.Parse(dr.Row["code"].ToString());
                sDealDate = dr.Row["dealdate"].ToString();
                sTaxName = dr.Row["tax_name"].ToString();
                sGubun = dr.Row["tax_yn"].ToString();
                pqty = double.Parse(dr.Row["qty"].ToString());
                pprice = double.Parse(dr.Row["price"].ToString());
                psup_amt = double.Parse(dr.Row["sup_amt"].ToString());
                pvat = double.Parse(dr.Row["vat"].ToString());
                ptot_amt = double.Parse(dr.Row["tot_amt"].ToString());

                // sTempGubun holds the previous row's dealdate. A new header starts when code,
                // dealdate or tax_name changes from the previous selected row. For example, three
                // rows for one customer in the same month, tagged taxable, taxable and exempt,
                // give two headers: the first with seq 1 and 2, the second with seq 1. In detail
                // mode dealdate is a full date, so one customer's lines also split by day.
                if (iCode != iTempCode || sDealDate != sTempGubun || sTaxName != sTempTaxName)
                {
                    iTempCode = iCode;
                    sTempGubun = sDealDate;
                    sTempTaxName = sTaxName;
                    iSeq = 0;

                    // immd_yn and blank are always 0. tax_type takes the row's tax_yn text as it
                    // is, and created, creator and updater come from NOW() and the login user.
                    query = "INSERT INTO buy_tax_m (ocode, immd_yn, tax_type, ccode, writedate, ";
                    query = query + "blank, remarks, recved_yn, card_yn, etax_appv_no, cng_reason, ";
                    query = query + "data_created, data_creator,data_updater) VALUES (";

                    // The selected office is used unless the "all" entry at index 0 is chosen, and
                    // then the login office. In the waiting mode Set_Form already forces cmbOffice
                    // to the login office.
                    if (this.cmbOffice.SelectedIndex > 0)
                    {
                        query = query + this.cmbOffice.SelectedValue.ToString();
                    }
                    else
                    {
                        query = query + GVar.LoginUser.OfficeCode.ToString();
                    }

                    query = query + ", " + 0.ToString();

                    query = query + ", " + sGubun;

                    query = query + ", " + iCode.ToString();
                    query = query + ", '" + this.m_dWritedate.ToString("yyyy-MM-dd") + "'";
                    query = query + ", " + 0.ToString();
                    query = query + ", '" + GMod.CnvSQLData(this.m_Bigo, false) + "'";
                    query = query + ", " + this.m_iRecveid_yn.ToString();
                    query = query + ", " + this.m_iCard_yn.ToString();
                    query = query + ", '" + this.m_iEtax + "'";
                    query = query + ", ''";
                    query = query + ", NOW()";
                    query = query + ", " + GVar.LoginUser.UserCode.ToString();
                    query = query + ", " + GVar.LoginUser.UserCode.ToString();
                    query = query + " )";

                    // If the header insert affects no row, the method returns false at once. The
                    // grid removal and voucher steps below are then skipped.
                    if (GVar.Db.ExecuteNonQuery(query) <= 0)
                    {
                        return false;
                    }

                    // Read right after the insert, so iNewCode is this header's midx. Every
                    // following detail row and taxno update refers to it until the next header
                    // starts.
                    iNewCode = this.m_dbObject.GetLastID();

                    // Each header number is added with a leading comma. The voucher step strips
                    // the first character before splitting.
                    _smidx = _smidx + string.Format(",{0}", iNewCode.ToString());

                    succ = true;
                }

                // seq restarts at 0 with each new header, so detail lines are numbered 1, 2, 3
                // within one invoice.
                iSeq++;

                //구매계산서 상세 INSERT
                query = string.Empty;
                query = "INSERT INTO buy_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                query = query + "qty, price, sup_amt, vat, remarks, ";
                query = query + "data_created, data_creator,data_updater) VALUES (";
                query = query + " " + iNewCode.ToString();
                query = query + ", " + iSeq.ToString();

                //b 매출일자 지정
                if (this.m_bPrnSum)
                {
                    // In summary mode a row has only a year-month, so the detail date is chosen
                    // here. The custom date comes first, then the issue date. Otherwise today is
                    // used if the row's month is the current month, or else the last day of the
                    // row's month. For example, a row from an earlier 30-day month gets day 30 of
                    // that month.
                    if (this.m_bDealdate_yn)
                    {
                        query = query + ", '" + this.m_dDealdate.ToString("yyyy-MM-dd") + "'";
                    }
                    else if(this.m_bDealdate_Issue)
                    {
                        query = query + ", '" + this.m_dWritedate.ToString("yyyy-MM-dd") + "'";
                    }
                    else
                    {
                        if (DateTime.Now.ToString("yyyyMM") == DateTime.Parse(dr.Row["dealdate"].ToString()).ToString("yyyyMM"))
                        {
                            query = query + ", '" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
                        }
                        else
                        {
                            query = query + ", '" + DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(dr.Row["dealdate"].ToString())) + "'";
                        }
                    }

                }
                else
                {
                    // In detail mode each line keeps its own deal date, reformatted to yyyy-MM-dd.
                    query = query + ", '" + DateTime.Parse(dr.Row["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'";
                }
                //e

                query = query + ", '" + GMod.CnvSQLData(dr.Row["pname"].ToString(), false) + "'";
                // Text columns pass through GMod.CnvSQLData before being quoted into the
                // statement, the same way as pname above.
                query = query + ", '" + GMod.CnvSQLData(dr.Row["pnorm"].ToString(), false) + "'";
                query = query + ", '" + GMod.CnvSQLData(dr.Row["unit"].ToString(), false) + "'";
                query = query + ", " + pqty.ToString();
                query = query + ", " + pprice.ToString();
                query = query + ", " + psup_amt.ToString();
                query = query + ", " + pvat.ToString();
                query = query + ", ''";

                query = query + ", NOW()";
                query = query + ", " + GVar.LoginUser.UserCode.ToString();
                query = query + ", " + GVar.LoginUser.UserCode.ToString();
                query = query + " )";

                // A detail insert affecting no row also returns false at once. Any header and
                // detail lines written so far stay in place.
                if (GVar.Db.ExecuteNonQuery(query) <= 0)
                {
                    return false;
                }

                //구매계산서 체크
                succ = true;

                // Links the source purchase lines to the new header. On failure the loop stops
                // with succ false, but the rows collected so far are still removed below.
                if (!BuyPrn_Check_New(dr, iNewCode))
                {
                    succ = false;
                    break;
                }

                // 구매발행 번호 + 키 셋팅
                sothercode = sothercode + string.Format(",{0}", dr.Row["mkey"].ToString());

                // succ ends as true after each row that fully succeeded, so one failing row
                // decides the final result only when it is the last one processed.
                succ = true;
            }

            // Removes only the rows whose header, detail and link writes all succeeded, pausing
            // the sum view as Delete_Selected does.
            if (sothercode != string.Empty)
            {
                string[] arrSotherSplit = sothercode.Substring(1).Split(',');
                for (int i = 0; i < arrSotherSplit.Length; i++)
                {
                    m_bSelectSumViewYn = false;
                    GVar.Db.DataRowDelete(m_dtTable_Select, arrSotherSplit[i]);
                    m_bSelectSumViewYn = true;
                }
            }


            // Vouchers are posted unless the database setting is stored as something other than
            // "True"; the default is "True". Each header number is posted once, and the leading
            // comma from _smidx is dropped before splitting.
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매입)", true.ToString()) == true.ToString())
            {
                string[] arrSplit = _smidx.Substring(1).Split(',').Distinct().ToArray<string>();
                for (int i = 0; i < arrSplit.Length; i++)
                {
                    InsertAccountbook_Det(int.Parse(arrSplit[i].ToString()));
                }
            }


            return succ;
        }

        /// <summary>
        /// Sets taxno on the buy_d lines behind one waiting grid row to the new header number. It
        /// returns false when no line was updated, which PrnTaxNO treats as failure. Afterwards it
        /// flags the listing panels for refresh.
        /// </summary>
        private bool BuyPrn_Check_New(DataRowView _rowv, int _iNewCode)
        {
            bool succ = false;

            string sQuery = string.Empty;
            string _query = string.Empty;

            _query = "";
            // Only lines without a taxno are touched, so a line can never be moved from one
            // invoice to another here.
            _query = " where";
            _query = _query + " b.taxno is null ";

            // With a master handed in by SetResult, the update is limited to that master.
            // Otherwise the same date range and office filter as the waiting query are used.
            if (m_BuyMastUpdateNo != -1)
            {
                _query = _query + " and a.midx = " + m_BuyMastUpdateNo.ToString();
            }
            else
            {
                _query = _query + string.Format(" and a.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

                if (this.cmbOffice.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                }
            }


            // A summary row stands for many lines, so every unlinked line of that customer and tax
            // type inside the range is linked. In this branch the employee, group and taxptype
            // filters of the query are not repeated.
            if (rdoGrid_Sum.IsChecked == true)
            {
                sQuery = "";
                sQuery = " update buy_m as a ";
                sQuery = sQuery + " inner join buy_d as b on a.midx = b.midx set ";
                sQuery = sQuery + " b.taxno = " + _iNewCode.ToString();
                sQuery = sQuery + _query;
                // The customer comes from the row's code column, which the summary query takes
                // from a.ccode.
                sQuery = sQuery + " and a.ccode = " + int.Parse(_rowv.Row["code"].ToString()).ToString();

                // 부가세0원일시 과세로 바뀌어서 또 계산서발행이 안되는 현상 수정.
                int iGubun = int.Parse(_rowv.Row["tax_yn"].ToString());
                // With the zero-VAT option saved as on, a taxable line with vat 0 appears as
                // tax_yn 0. The lines are still stored with tax_type 1, so orig_taxType is used to
                // match them. For example, tax_yn 0 with orig_taxType "1" updates lines where
                // tax_type = 1. The condition reads the configuration key, which
                // chkNoTaxChangeYn_Click keeps in step with the checkbox.
                if (_rowv.Row["orig_taxType"].ToString().Equals("1") & bool.Parse(this.m_cfgForm.GetValue("매입세금계산서관리_부가세0원_면세_과세품일때", false.ToString())) && iGubun==0)
                {
                    iGubun = int.Parse(_rowv.Row["orig_taxType"].ToString());
                }

                sQuery = sQuery + " and b.tax_type = " + iGubun;


                // Zero-total lines are skipped the same way the summary query's HAVING drops
                // zero-total groups. This only happens in the normal path with the skip option at
                // index 0.
                if (m_BuyMastUpdateNo == -1 && this.cmb0Skip.SelectedIndex == 0)
                {
                    sQuery = sQuery + string.Format(" and b.tot_amt <> 0", 0);
                }
            }

            // A detail row is exactly one line, so it is matched by midx and seq without repeating
            // the range filters.
            if (rdoGrid_Detail.IsChecked == true)
            {
                sQuery = "";
                sQuery = " update buy_m as a ";
                sQuery = sQuery + " inner join buy_d as b on a.midx = b.midx set ";
                sQuery = sQuery + " b.taxno = " + _iNewCode.ToString();
                sQuery = sQuery + " where";
                sQuery = sQuery + "     b.midx = " + int.Parse(_rowv.Row["midx"].ToString()).ToString();
                sQuery = sQuery + " and b.seq = " + int.Parse(_rowv.Row["seq"].ToString()).ToString();

                if (m_BuyMastUpdateNo == -1 && this.cmb0Skip.SelectedIndex == 0)
                {
                    sQuery = sQuery + string.Format(" and b.tot_amt <> 0", 0);
                }
            }

            // Zero affected lines counts as failure. For example, this happens when another
            // session already linked these lines, so the taxno is null filter matches nothing.
            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }
            succ = true;

            // Sends a refresh hint only after a successful update.
            SendDataChangedMsg();

            return succ;
        }


        private void btn_GridSum_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btn_GridDetail_Click(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Copies the midx and seq of each selected issued row into sale_tax_dumy under a uuid
        /// generated by the database. m_uuid keeps it so Delete_Uuid can remove the same batch. The
        /// result reflects the last insert: an empty selection or a failed insert returns false.
        /// </summary>
        private bool PrnSelect()
        {
            string sQuery = string.Empty;

            string sUuid = string.Empty;

            bool succ = false;

            sQuery = " select uuid() as uuid ";
            // The uuid is read with a one-row select of uuid(). All rows of this batch share it.
            sUuid = GVar.Db.GetDataTable(sQuery, true, false).Rows[0]["uuid"].ToString();

            //구매계산서 디엠비에 INSERT
            m_uuid = sUuid;
            foreach (DataRowView dr in this.dataGrid1.SelectedItems)
            {
                sQuery = string.Empty;
                sQuery = "INSERT INTO sale_tax_dumy ( uuid, midx, seq ) VALUES ( ";
                sQuery = sQuery + " '" + sUuid + "' ";
                sQuery = sQuery + ", " + dr.Row["midx"].ToString();
                sQuery = sQuery + ", " + dr.Row["seq"].ToString();
                sQuery = sQuery + " )";

                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                {
                    succ = false;
                    break;
                }

                succ = true;
            }

            return succ;
        }

        /// <summary>
        /// Deletes the sale_tax_dumy batch stored in m_uuid. If no row is deleted, a message is
        /// shown and m_uuid is kept, so a later call can try again.
        /// </summary>
        private void Delete_Uuid()
        {
            string sQuery = string.Empty;

            sQuery = string.Empty;
            sQuery = " delete from sale_tax_dumy where uuid = ";
            sQuery = sQuery + " '" + m_uuid + "' ";

            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str05637, Properties.Resources.Str01055);
                return;
            }
            m_uuid = string.Empty;
        }

        /// <summary>
        /// Cancels issued invoices. It needs the DEL right, a loaded issued list and at least one
        /// selected row. UnPrnTaxNO does the work behind a wait cursor.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return;
            }

            if (m_dtTable == null)
            {
                return;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05667);
                return;
            }

            this.Cursor = Cursors.Wait;

            this.UnPrnTaxNO();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 발행취소
        /// </summary>
        private void UnPrnTaxNO()
        {
            // Cancels every invoice that has at least one selected row, after confirmation. Each
            // distinct prnsn goes through DeleteTax, then all grid rows of the cancelled invoices
            // are removed, selected or not. It stops at the first failed DeleteTax; invoices
            // cancelled before that stay cancelled.
            int i, iCount;

            // Row count of the whole issued table, later used as the range of row handles to scan.
            int iRows = m_dtTable.Rows.Count;

            if (iRows == 0)
            {
                return;
            }

            // Answering anything but Yes leaves everything unchanged.
            if (MessageBox.Show(Properties.Resources.Str05665, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            bool succ = false;
            string _sMstKey = string.Empty;
            string _sCode = string.Empty;

            _sCode = string.Empty;
            _sMstKey = string.Empty;

            iCount = 0;
            // Builds a comma list of invoice numbers from the selected rows, with no comma after
            // the last one.
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                iCount++;
                if (iCount == this.dataGrid1.SelectedItems.Count)
                {
                    _sMstKey = _sMstKey + string.Format("{0}", drv.Row["prnsn"].ToString());
                }
                else
                {
                    _sMstKey = _sMstKey + string.Format("{0},", drv.Row["prnsn"].ToString());
                }
            }

            if (_sMstKey != string.Empty)
            {
                // One invoice spans several rows, so numbers are made distinct. For example,
                // selected rows with prnsn 12, 12 and 15 give {12, 15}, and each is deleted once.
                string[] arrMstSplit = _sMstKey.Split(',').Distinct().ToArray<string>();
                for (int x = 0; x < arrMstSplit.Length; x++)
                {
                    if (!DeleteTax(int.Parse(arrMstSplit[x].ToString())))
                    {
                        succ = false;
                        break;
                    }
                    else
                    {
                        succ = true;

                        // Scans every row handle from 0 to the row count and maps it to its table
                        // index, so all rows of the cancelled invoice are collected, including
                        // unselected ones.
                        for (i = 0; i < iRows; i++)
                        {
                            DataRow _ldRow = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(i)];

                            if (_ldRow["prnsn"].ToString() == arrMstSplit[x].ToString())
                            {
                                _sCode = _sCode + string.Format(",{0}", _ldRow["mkey"].ToString());
                            }
                        }
                    }
                }
            }

            // Rows are removed only after all deletes, so the scan above never walks a table that
            // is shrinking.
            if (_sCode != string.Empty)
            {
                string[] arrSplit = _sCode.Substring(1).Split(',');
                for (int z = 0; z < arrSplit.Length; z++)
                {
                    GVar.Db.DataRowDelete(m_dtTable, arrSplit[z]);
                }
            }

            // Other panels are refreshed only when the last DeleteTax call succeeded; otherwise
            // only the failure message is shown.
            if (succ)
            {
                BuyDataRefresh();
                FloatMsg.Show(Properties.Resources.Str05666, this);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.Str05668, this);
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 발행취소시 계산서 삭제
        /// </summary>
        /// <param name="_iMidx"></param>
        /// <returns></returns>
        private bool DeleteTax(int _iMidx)
        {
            // Removes one issued invoice and undoes what issuing wrote: detail, header, links from
            // buy_h_tax_m, taxno on buy_d, the voucher and acnt_stat. The order matters, because
            // the masters and the voucher code must be read before the rows that lead to them are
            // deleted.
            string _query = string.Empty;
            bool succ = false;
            string iCode = string.Empty;

            DataTable odtList = null;

            _query = "";
            _query = _query + "SELECT a.midx FROM buy_m AS a INNER JOIN buy_d AS b ON a.midx = b.midx";
            _query = _query + " WHERE";
            _query = _query + " b.taxno = " + _iMidx;
            _query = _query + " GROUP BY a.midx";
            // The affected purchase masters are read while their lines still carry this taxno.
            // UpdateAcntStat_BaseNoTax needs them after the links are cleared.
            odtList = GVar.Db.GetDataTable(_query, true, false);


            // The voucher code is read before the header is deleted. An empty result means no
            // voucher was posted for this invoice.
            _query = "select accountbook_code from buy_tax_m where midx = " + _iMidx;
            iCode = GVar.Db.ExecuteScalar(_query, false);

            _query = string.Empty;
            // If no detail line is deleted, the method stops with false and leaves the header and
            // links untouched.
            _query = _query + " delete from buy_tax_d ";
            _query = _query + " where midx = " + _iMidx;

            if (GVar.Db.ExecuteNonQuery(_query) <= 0)
            {
                return false;
            }

            succ = true;

            _query = string.Empty;
            // If the header delete affects no row, the method returns false after the detail lines
            // are already gone.
            _query = _query + " delete from buy_tax_m ";
            _query = _query + " where midx = " + _iMidx;

            if (GVar.Db.ExecuteNonQuery(_query) <= 0)
            {
                return false;
            }

            succ = true;


            // With the home-tax add-on or a demo licence, any buy_h_tax_m row pointing at this
            // invoice is unlinked. The silent call does not stop the cancellation if it fails.
            if (GVar.ConfigDB.AddonHomeTax || GVar.License.IsDemoUser == true)
            {
                _query = string.Empty;
                _query = _query + "UPDATE buy_h_tax_m SET";
                _query = _query + " h_taxno = NULL,";
                _query = _query + " h_accountbook_code = NULL";
                _query = _query + " WHERE";
                _query = _query + " h_taxno = " + _iMidx;
                GVar.Db.ExecuteNonQuerySilent(_query);
            }


            _query = string.Empty;
            _query = _query + " update buy_d set taxno = null ";
            _query = _query + " where taxno = " + _iMidx;

            // Uses < 0 rather than <= 0, because an invoice can have no linked purchase lines
            // left. Zero updated lines is still a success.
            if (GVar.Db.ExecuteNonQuery(_query) < 0)
            {
                return false;
            }

            succ = true;


            SendDataChangedMsg();

            // The voucher steps run only if a voucher code was stored, so the acnt_stat reset also
            // happens only on this path.
            if (iCode != string.Empty)
            {
                //삭제전 로우데이터를 얻기 위한 부분
                string modifyTime = string.Empty;
                string modifySeq = string.Empty;
                // For the two database users, the voucher's dealdate (as yyyyMMdd) and transseq
                // are captured before it is deleted, because TransDEL needs them afterwards.
                if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002")
                {
                    string _sqlcommand = string.Empty;
                    _sqlcommand = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", GMod.ConvertToInt(iCode));
                    DataRow odr = GVar.Db.GetDataRow(_sqlcommand);
                    if (odr != null)
                    {
                        modifyTime = ((DateTime)odr["dealdate"]).ToString("yyyyMMdd");
                        modifySeq = odr["transseq"].ToString();
                    }
                }

                // A failed voucher delete only shows a message. The invoice itself is already gone
                // and succ stays true.
                bool sdel = DeleteAccountbook(int.Parse(iCode));
                if (sdel == false)
                {
                    MessageBox.Show(Properties.Resources.Str05659);
                }

                UpdateAcntStat_BaseNoTax(odtList);


                //아마란스10
                if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002")
                {
                    //취소문서를 DEL에 쌓는 부분
                    m_ModAmaranth10.TransDEL(iCode, modifyTime, modifySeq);
                }
            }

            return succ;
        }


        /// <summary>
        /// For each purchase master that had lines on the cancelled invoice, acnt_stat is set back
        /// from 1 to 0 once none of its lines carries any taxno. Masters at any other status are
        /// left alone. For example, a master with one line still on another invoice counts 1 and
        /// keeps status 1.
        /// </summary>
        private void UpdateAcntStat_BaseNoTax(DataTable _dtTable)
        {
            string _query = string.Empty;

            if (_dtTable == null)
            {
                return;
            }

            if (_dtTable.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                _query = string.Empty;
                _query = "SELECT COUNT(*) AS cnt";
                _query = _query + " FROM buy_d AS a";
                _query = _query + " WHERE";
                _query = _query + " a.midx = " + _dtTable.Rows[i]["midx"].ToString();
                _query = _query + " AND a.taxno IS NOT NULL";

                // The count comes back as text and is compared through a double conversion, so
                // only an exact zero resets the status.
                if (Convert.ToDouble(GVar.Db.ExecuteScalar(_query, false).ToString()) == 0)
                {
                    _query = string.Empty;
                    _query = "UPDATE buy_m SET";
                    _query = _query + " acnt_stat = 0";
                    _query = _query + " WHERE";
                    _query = _query + " midx = " + _dtTable.Rows[i]["midx"].ToString();
                    _query = _query + " and acnt_stat = 1";

                    GVar.Db.ExecuteNonQuery(_query);
                }
            }
        }

        /// <summary>
        /// Marks the purchase listing panel of the active registration mode as needing a refresh.
        /// The state changes from 0 to 2 only, so a nonzero state set elsewhere is never
        /// overwritten. If the panel is not open, nothing happens.
        /// </summary>
        private void SendDataChangedMsg()
        {
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")     // (1개 차변 다건 대변)
            {
                // The tag name is built from the enum name, giving "SaleManageUC_BUY" for the
                // panel that lists purchases.
                string _panelName = string.Format("{0}_{1}", "SaleManageUC", BizMode.BUY.ToString());
                SaleManageUC panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(_panelName) as SaleManageUC;
                if (panel == null)
                {
                    return;
                }

                if (panel.NeedRefreshState == 0)
                {
                    panel.NeedRefreshState = 2;
                }
            }
            else  // (1건거래 100건 상세)
            {
                string _panelName = string.Format("{0}_{1}", "SaleSaveUC2", BizMode.BUY.ToString());
                SaleSaveUC2 panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(_panelName) as SaleSaveUC2;
                if (panel == null)
                {
                    return;
                }

                if (panel.NeedRefreshState == 0)
                {
                    panel.NeedRefreshState = 2;
                }
            }
        }

        /// <summary>
        /// Reloads the grid of the current mode. The old table reference and selection are dropped
        /// first, so the grid never shows stale rows while the query runs. The waiting mode picks
        /// the summary or detail query from the grid radios.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (rdoRePrn_Take.IsChecked == true)
            {
                if (m_dtTable != null)
                {
                    m_dtTable = null;
                }
                this.dataGrid1.ItemsSource = null;
                this.dataGrid1.SelectedItems.Clear();
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Take();
                this.Cursor = Cursors.Arrow;
            }

            if (rdoRePrn_Stand.IsChecked == true)
            {
                if (m_dtTable_Select != null)
                {
                    m_dtTable_Select = null;
                }
                this.dataGrid1_Select.ItemsSource = null;
                this.dataGrid1_Select.SelectedItems.Clear();
                this.Cursor = Cursors.Wait;

                if (rdoGrid_Sum.IsChecked == true)
                {
                    this.RefreshSheet_Sum_New();
                }
                if (rdoGrid_Detail.IsChecked == true)
                {
                    this.RefreshSheet_Detail_New();
                }

                this.Cursor = Cursors.Arrow;
            }
        }


        /// <summary>
        /// 계산서 발행내역 조회 쿼리
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect_Take()
        {
            // Builds the issued-list select without a WHERE clause. The inner derived table
            // flattens headers, details and customers so RefreshSheet_Take can filter on aliases
            // such as prndate, prnsn and cashtype.
            string _query = string.Empty;

            // @RNUM starts at 0 through the joined (select @RNUM:=0) and counts up per row. This
            // gives each row a unique mkey, which becomes the table's primary key.
            _query = " select @RNUM:=@RNUM + 1 as mkey , a.* ";
            // prnsnview is the group label, prefixed by customer code, name or registration number
            // depending on cmbOrderType_p, or just the invoice number at index 3. For example,
            // index 0 with code1 A01 and invoice 57 gives "[A01] 57".
            if (cmbOrderType_p.SelectedIndex == 0)
            {
                _query = _query + " , concat('[',a.code1,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 1)
            {
                _query = _query + " , concat('[',a.comp_name ,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 2)
            {
                _query = _query + " , concat('[',a.comp_sn ,'] ', a.prnsn) as prnsnview";
            }
            else if (cmbOrderType_p.SelectedIndex == 3)
            {
                _query = _query + " , a.prnsn as prnsnview";
            }
            // The bank name from the joined bank table is exposed as cust_bankcode next to the
            // other bank fields of the customer.
            _query = _query + " , a.name AS cust_bankcode, a.cust_bankbook, a.cust_accountholder, a.cust_bank_remarks";

            _query = _query + " from ";
            _query = _query + " (select ";
            _query = _query + "  c.code, c.code1, c.comp_sn, c.comp_name, ";
            // prnsn is the buy_tax_m midx, which is the invoice number that UnPrnTaxNO and
            // DeleteTax work with.
            _query = _query + "  a.writedate as prndate, a.midx AS prnsn, b.seq, ";
            _query = _query + "  b.dealdate, b.pname, b.pnorm, b.unit, a.immd_yn, ";
            _query = _query + "  b.qty, b.price, b.sup_amt, b.vat, b.sup_amt + b.vat as tot_amt, ";
            _query = _query + "  a.card_yn as cashtype, a.remarks, a.etax_appv_no, ";
            _query = _query + "  a.ocode, c.charge_code, c.charge_code2, a.ccode, c.cust_cate_code, ";
            _query = _query + "  c.cust_cate2_code, c.cust_cate3_code, a.tax_type, ";
            // publishtype is derived from card_yn and etax_appv_no. card_yn 0 with an empty
            // approval number shows the paper label, and otherwise the electronic label; 1 and 2
            // show the card and cash-receipt labels.
            _query = _query + "  CASE a.card_yn WHEN 0 THEN  ";
            _query = _query + "  CASE a.etax_appv_no WHEN '' THEN '종이발행' ELSE '전자신고' END ";
            _query = _query + "  WHEN 1 THEN '신용카드' ";
            _query = _query + "  WHEN 2 THEN '현금영수' ";
            _query = _query + "  END AS publishtype, ";
            _query = _query + "  a.data_created, a.data_creator, a.data_updated, a.data_updater ";

            _query = _query + " , c.taxptype";
            _query = _query + " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";
            _query = _query + " , d.name, c.cust_bankbook, c.cust_accountholder, c.cust_bank_remarks";

            _query = _query + "  from buy_tax_m as a ";
            // With the office-director add-on, only invoices of offices linked to the login office
            // in office_x_office are listed.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                _query = _query + " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }
            _query = _query + "  inner join buy_tax_d as b on a.midx = b.midx ";
            _query = _query + "  inner join customers as c on a.ccode = c.code";
            _query = _query + " LEFT JOIN bank d ON c.cust_bankcode = d.code";
            _query = _query + ") as a, (select @RNUM:=0) AS b ";


            return _query;
        }

        /// <summary>
        /// 계산서 발행내역
        /// </summary>
        private void RefreshSheet_Take()
        {
            // Builds the WHERE clause for the issued list, either from the filters or from a
            // single handed-in invoice. It then loads the table, keys it by mkey and groups it by
            // prnsnview.
            string query = GetSqlSelect_Take();
            string u_query = string.Empty;

            // The normal path applies every filter and clears m_BuyMastUpdateNo. The other path
            // lists only invoice m_key_code and consumes it.
            if (this.m_key_code == -1)
            {
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    u_query = u_query + string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                }
                // dtpDate's Text1 and Text2 go into a BETWEEN, so both ends of the period are
                // included.
                u_query = u_query + string.Format(" and a.prndate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);


                if (this.CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        u_query = u_query + string.Format(" and a.charge_code = {0}", this.fbEmployees.Code);
                    }
                }
                else if (this.CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        u_query = u_query + string.Format(" and a.charge_code2 = {0}", this.fbEmployees.Code);
                    }
                }

                // A single customer is matched with "=". For a multi-selection, ResultMutiCode is
                // pasted right after the column name, so that string must carry its own
                // comparison.
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                    {
                        u_query = u_query + string.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                    }
                    else
                    {
                        u_query = u_query + string.Format(" and a.ccode  {0}", this.fbCustomers.ResultMutiCode);
                    }
                }

                if (this.cmbGroup1.SelectedIndex > 0)
                {
                    u_query = u_query + string.Format(" AND a.cust_cate_code = {0}", this.cmbGroup1.SelectedValue);
                }

                if (this.cmbGroup2.SelectedIndex > 0)
                {
                    u_query = u_query + string.Format(" AND a.cust_cate2_code = {0}", this.cmbGroup2.SelectedValue);
                }

                if (this.cmbGroup3.SelectedIndex > 0)
                {
                    u_query = u_query + string.Format(" AND a.cust_cate3_code = {0}", this.cmbGroup3.SelectedValue);
                }

                if (this.cmbTaxptype_Take.SelectedIndex > 0)
                {
                    u_query = u_query + string.Format(" AND a.taxptype = {0}", this.cmbTaxptype_Take.SelectedValue);
                }

                // Each tax radio adds one tax_type condition. The total radio adds none and lists
                // every tax type.
                if (rdoVat_Tax.IsChecked == true)
                {
                    u_query = u_query + string.Format(" and a.tax_type = 1");
                }

                if (rdoVat_Free.IsChecked == true)
                {
                    u_query = u_query + string.Format(" and a.tax_type = 0");
                }

                if (rdoVat_Zero.IsChecked == true)
                {
                    u_query = u_query + string.Format(" and a.tax_type = 2");
                }

                if (rdoBill_General.IsChecked == true)
                {
                    u_query = u_query + string.Format(" and a.immd_yn = 0");
                }

                if (rdoBill_Random.IsChecked == true)
                {
                    u_query = u_query + string.Format(" and a.immd_yn = 1");
                }

                ////발행내용
                //0: 모두
                //1: 카드,현금영수 발행X, etax_appv_no 있음
                //2: 카드,현금영수 발행X, etax_appv_no 없음
                //3: 카드구매
                //4: 현금영수
                if (cmbPublishType.SelectedIndex > 0)
                {
                    // These conditions use the cashtype alias, which is the header's card_yn.
                    if (cmbPublishType.SelectedIndex == 1)
                    {
                        u_query = u_query + string.Format(" and (a.cashtype = 0 and a.etax_appv_no <> '')");
                    }
                    else if (cmbPublishType.SelectedIndex == 2)
                    {
                        u_query = u_query + string.Format(" and (a.cashtype = 0 and a.etax_appv_no = '')");
                    }
                    else if (cmbPublishType.SelectedIndex == 3)
                    {
                        u_query = u_query + string.Format(" and a.cashtype = 1");
                    }
                    else if (cmbPublishType.SelectedIndex == 4)
                    {
                        u_query = u_query + string.Format(" and a.cashtype = 2");
                    }
                }

                this.m_BuyMastUpdateNo = -1;
            }
            else
            {
                // The clause starts with " AND" like all others, so the Substring(4) below handles
                // both paths.
                u_query = u_query + string.Format(" AND a.prnsn = {0}", this.m_key_code);
                this.m_key_code = -1;
            }
            if (u_query != string.Empty)
            {
                // Every clause starts with a four-character " and" or " AND", so Substring(4)
                // drops the first one. For example, " AND a.ocode = 3 and a.tax_type = 1" becomes
                // "WHERE a.ocode = 3 and a.tax_type = 1". A new clause must keep that leading
                // form.
                query = query + " WHERE" + u_query.Substring(4);
            }

            query = query + " ORDER BY a.ccode, a.prndate, a.prnsn";

            // The previous table is disposed before it is replaced. btnQuery_Click has usually
            // nulled it already, so this mainly matters when this method is called directly.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            this.m_dtTable = GVar.Db.GetDataTable(query, false, false);
            // Keying on mkey lets DataRowDelete find rows by the running number. mkey is only
            // unique within one query result.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "mkey");

            #region MyRegion
            this.dataGrid1.ItemsSource = m_dtTable;
            // Grouping is cleared and set up again only when rows came back, so an empty result
            // leaves an ungrouped, empty grid.
            this.dataGrid1.ClearGrouping();
            if (m_dtTable.Rows.Count > 0)
            {
                this.dataGrid1.Columns["prnsnview"].GroupIndex = 0;
                if (this.cmbOrderIng_p.SelectedIndex == 0)
                {
                    this.dataGrid1.Columns["prnsnview"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                else
                {
                    this.dataGrid1.Columns["prnsnview"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }

                // All groups are expanded, so every detail line of each invoice is visible and
                // selectable for cancelling.
                this.dataGrid1.ExpandAllGroups();
            }
            #endregion

            if (m_dtTable.Rows.Count == 0) { FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this); return; }
        }

        /// <summary>
        /// 전송 대기 요약보기
        /// </summary>
        private void RefreshSheet_Sum_New()
        {
            // Recording summary mode here makes PrnTaxNO choose dates for these year-month rows
            // itself.
            this.m_bPrnSum = true;

            string query = GetSqlSelect_Sum_New();
            // Ordering by name, customer and tax type keeps one customer's tax types next to each
            // other. PrnTaxNO starts a new header whenever customer, month or tax name changes
            // between rows.
            query = query + " ORDER BY a.comp_name, a.ccode, a.tax_yn";

            if (m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }

            this.m_dtTable_Select = GVar.Db.GetDataTable(query, false, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");

            #region MyRegion
            this.dataGrid1_Select.ItemsSource = m_dtTable_Select;
            if (m_dtTable_Select.Rows.Count > 0)
            {
                // Each non-empty result is grouped by comp_name_real, in the direction chosen in
                // cmbOrderIng, and fully expanded.
                this.comp_name_real_select.Name = "거래처명";
                this.dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0;
                if (this.cmbOrderIng.SelectedIndex == 0)
                {
                    this.dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                else
                {
                    this.dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }

                this.dataGrid1_Select.ExpandAllGroups();
            }
            #endregion

            if (m_dtTable_Select.Rows.Count == 0) { FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this); }

            //금액계산
            this.SelectSumView();
        }

        /// <summary>
        /// Builds the waiting summary: one row per customer and tax_yn over unlinked purchase
        /// lines. Subquery a lists the lines, subquery b counts them per customer and tax_yn, and
        /// the outer query joins a and b and sums a. As a side effect it consumes m_key_code, or
        /// clears m_BuyMastUpdateNo.
        /// </summary>
        private string GetSqlSelect_Sum_New()
        {
            string _query = string.Empty;

            _query = "";
            _query = " SELECT ";
            _query = _query + " @RNUM:=@RNUM + 1 AS mkey, ";
            _query = _query + " a.ocode,  ";
            _query = _query + " a.ccode AS code, a.code1, a.comp_sn, a.comp_name, a.tax_yn,  ";
            // tax_yn 0 is shown as exempt, 1 as taxable, and anything else as zero-rated.
            _query = _query + " CASE a.tax_yn WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END AS tax_name, '' AS pnorm,  ";
            // dealdate is the year-month of the latest line in the group. PrnTaxNO both groups
            // headers on it and derives the detail date from it.
            _query = _query + " DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate,  ";
            // pname is the smallest item name, plus the number of other lines from b.cnt. For
            // example, three lines give the smallest name followed by " 외 2건". qty and price are
            // 0, because a summary row has no single quantity.
            _query = _query + " CASE b.cnt WHEN 0 THEN min(a.pname) ELSE CONCAT(min(a.pname),' 외 ',b.cnt,'건') END AS pname, '' AS unit, 0 AS qty, 0 AS price,  ";
            _query = _query + " SUM(a.sup_amt) AS sup_amt,  ";
            _query = _query + " SUM(a.vat) AS vat,  ";
            _query = _query + " SUM(a.tot_amt) AS tot_amt, ";
            // The *_back columns keep copies of the summed amounts next to the editable ones.
            _query = _query + " SUM(a.sup_amt) AS sup_amt_back,  ";
            _query = _query + " SUM(a.vat) AS vat_back,  ";
            _query = _query + " SUM(a.tot_amt) AS tot_amt_back ";
            _query = _query + " , '' as gcode, '' as const_name ";
            // comp_name_real is the grouping label, and its format follows cmbOrderType. For
            // example, index 0 with code1 A01 and name ACME gives "[A01] ACME".
            if (this.cmbOrderType.SelectedIndex == 0)
            {
                _query = _query + " , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";
            }
            else if (this.cmbOrderType.SelectedIndex == 1)
            {
                _query = _query + " , CONCAT('[',a.comp_name,']',' ',a.code1) AS comp_name_real";
            }
            else if (this.cmbOrderType.SelectedIndex == 2)
            {
                _query = _query + " , CONCAT('[',a.comp_sn,']',' ',a.comp_name) AS comp_name_real";
            }

            _query = _query + " , a.taxptype, a.taxptypenm";
            _query = _query + " , a.name AS cust_bankcode, a.cust_bankbook, a.cust_accountholder, a.cust_bank_remarks";
            // orig_taxType carries the stored tax type next to the possibly adjusted tax_yn, so
            // BuyPrn_Check_New can match the real lines.
            _query = _query + ", a.orig_taxType";

            _query = _query + " FROM ( ";
            _query = _query + " SELECT  ";
            _query = _query + " a.midx, a.dealdate, a.ccode, c.code1, c.comp_sn, ";
            _query = _query + " c.comp_name, ";
            _query = _query + " a.ocode, CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname, b.pnorm AS pnorm, ";
            _query = _query + " b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt";
            //부가세0원일시 과세로 변경으로 인한 현상 수정
            if (this.chkNoTaxChangeYn.IsChecked == false)
            {
                // Without the option, tax_yn is the stored tax_type. With it, a taxable line with
                // vat 0 becomes 0, while vat 100 stays 1, and types 0 and 2 are unchanged.
                _query = _query + ", b.tax_type AS tax_yn";
            }
            else
            {
                _query = _query + ", CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn";
            }
            _query = _query + " , c.taxptype ";
            _query = _query + " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";
            _query = _query + " , d.name, c.cust_bankbook, c.cust_accountholder, c.cust_bank_remarks";
            _query = _query + ", b.tax_type AS orig_taxType";

            _query = _query + " FROM buy_m a ";
            _query = _query + " INNER JOIN buy_d b ON a.midx = b.midx  ";
            _query = _query + " INNER JOIN customers c ON a.ccode = c.code ";
            _query = _query + " LEFT JOIN bank d ON c.cust_bankcode = d.code";
            _query = _query + " WHERE ";
            _query = _query + " b.taxno is null ";

            // The normal path applies the period, employee, permission, customer, group and
            // taxptype filters. The other branch restricts to master m_key_code only.
            if (m_key_code == -1)
            {
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                }
                _query = _query + string.Format(" and a.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

                if (this.CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", this.fbEmployees.Code);
                    }
                }
                else if (this.CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        _query = _query + string.Format(" and c.charge_code2 = {0}", this.fbEmployees.Code);
                    }
                }

                // With the AddonMarsaYn add-on, users without the total-customer right see only
                // customers they are in charge of. Without the add-on, the
                // "(GV)OtherCustCharge_3CS" right decides the same restriction.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }



                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                    {
                        _query = _query + string.Format(" and c.code = {0}", this.fbCustomers.Code);
                    }
                    else
                    {
                        _query = _query + string.Format(" and c.code  {0}", this.fbCustomers.ResultMutiCode);
                    }
                }

                if (this.cmbGroup1.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate_code = {0}", this.cmbGroup1.SelectedValue);
                }

                if (this.cmbGroup2.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate2_code = {0}", this.cmbGroup2.SelectedValue);
                }

                if (this.cmbGroup3.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate3_code = {0}", this.cmbGroup3.SelectedValue);
                }

                if (this.cmbTaxptype_Stand.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.taxptype = {0}", this.cmbTaxptype_Stand.SelectedValue);
                }

                // Customers with taxptype 4 are always left out of the waiting list, in both
                // branches.
                _query = _query + " AND c.taxptype <> 4";

                if (rdoVat_Tax.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 1");
                }

                if (rdoVat_Free.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 0");
                }

                if (rdoVat_Zero.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 2");
                }
            }
            else
            {
                _query = _query + string.Format(" AND a.midx = {0}", m_key_code);
                _query = _query + " AND c.taxptype <> 4";
            }

            _query = _query + " ) a, ";
            // Subquery b repeats the filters of subquery a, so that cnt counts exactly the lines
            // being summed. Any change to one filter list has to be made in the other as well.
            _query = _query + " (SELECT a.ccode";
            //부가세0원일시 과세로 변경으로 인한 현상 수정
            if (this.chkNoTaxChangeYn.IsChecked == false)
            {
                _query = _query + ", b.tax_type AS tax_yn";
            }
            else
            {
                _query = _query + ", CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn";
            }
            // cnt is the line count minus one, because the first line's name is shown and the rest
            // are counted. b also takes the latest year-month per customer and tax_yn.
            _query = _query + " , DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate, COUNT(*) - 1 AS cnt ";
            _query = _query + " , d.name, c.cust_bankbook, c.cust_accountholder, c.cust_bank_remarks";
            _query = _query + " FROM buy_m a ";
            _query = _query + " INNER JOIN buy_d b ON a.midx = b.midx ";
            _query = _query + " INNER JOIN customers c ON a.ccode = c.code ";
            _query = _query + " LEFT JOIN bank d ON c.cust_bankcode = d.code";
            _query = _query + " WHERE ";
            _query = _query + " b.taxno is null ";
            if (m_key_code == -1)
            {
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                }
                _query = _query + string.Format(" and a.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

                if (this.CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", this.fbEmployees.Code);
                    }
                }
                else if (this.CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        _query = _query + string.Format(" and c.charge_code2 = {0}", this.fbEmployees.Code);
                    }
                }

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }


                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                    {
                        _query = _query + string.Format(" and c.code = {0}", this.fbCustomers.Code);
                    }
                    else
                    {
                        _query = _query + string.Format(" and c.code  {0}", this.fbCustomers.ResultMutiCode);
                    }
                }

                if (this.cmbGroup1.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate_code = {0}", this.cmbGroup1.SelectedValue);
                }

                if (this.cmbGroup2.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate2_code = {0}", this.cmbGroup2.SelectedValue);
                }

                if (this.cmbGroup3.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate3_code = {0}", this.cmbGroup3.SelectedValue);
                }

                if (this.cmbTaxptype_Stand.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.taxptype = {0}", this.cmbTaxptype_Stand.SelectedValue);
                }

                _query = _query + " AND c.taxptype <> 4";

                if (rdoVat_Tax.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 1");
                }

                if (rdoVat_Free.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 0");
                }

                if (rdoVat_Zero.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 2");
                }
            }
            else
            {
                _query = _query + string.Format(" AND a.midx = {0}", m_key_code);
                _query = _query + " AND c.taxptype <> 4";
            }

            // Grouping b by ccode and the computed tax_yn gives one count per summary row.
            _query = _query + " GROUP BY a.ccode, tax_yn ";
            _query = _query + " , d.name, c.cust_bankbook, c.cust_accountholder, c.cust_bank_remarks";
            _query = _query + " ) b, ( ";
            _query = _query + " SELECT @RNUM:=0) AS c ";
            // The comma join with the condition below pairs each line in a with the count of its
            // own customer and tax_yn.
            _query = _query + " WHERE a.ccode = b.ccode  ";
            _query = _query + " AND a.tax_yn = b.tax_yn  ";
            _query = _query + " GROUP BY a.ccode, a.code1, a.comp_sn, a.comp_name, a.tax_yn, b.cnt, a.ocode ";
            _query = _query + " , a.taxptype, a.taxptypenm";
            _query = _query + " , a.name, a.cust_bankbook, a.cust_accountholder, a.cust_bank_remarks";

            // With the skip option at index 0, groups whose summed total is zero are dropped.
            // BuyPrn_Check_New applies the matching tot_amt <> 0 condition.
            if (this.cmb0Skip.SelectedIndex == 0)
            {
                _query = _query + string.Format(" HAVING SUM(a.tot_amt) <> 0", 0);
            }

            // Building the query consumes the one-shot state: m_key_code is reset after use, and
            // otherwise m_BuyMastUpdateNo is cleared. Calling this method twice therefore does not
            // give the same query.
            if (m_key_code != -1)
            {
                this.m_key_code = -1;
            }
            else
            {
                this.m_BuyMastUpdateNo = -1;
            }

            return _query;
        }

        /// <summary>
        /// 전송 대기 상세보기
        /// </summary>
        private void RefreshSheet_Detail_New()
        {
            // Recording detail mode makes PrnTaxNO keep each line's own deal date.
            this.m_bPrnSum = false;

            string query = GetSqlSelect_Detail_New();
            // Sorting by name, code, tax type and date keeps one customer's lines of the same day
            // and tax type together, which is what PrnTaxNO splits headers on.
            query = query + " ORDER BY a.comp_name, a.code, a.tax_yn, a.dealdate, a.midx, a.seq";

            if (m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }

            this.m_dtTable_Select = GVar.Db.GetDataTable(query, false, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");

            #region MyRegion

            this.dataGrid1_Select.ItemsSource = m_dtTable_Select;
            if (m_dtTable_Select.Rows.Count > 0)
            {
                this.comp_name_real_select.Name = "거래처명";
                this.dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0;
                if (this.cmbOrderIng.SelectedIndex == 0)
                {
                    this.dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                else
                {
                    this.dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }

                this.dataGrid1_Select.ExpandAllGroups();
            }
            #endregion

            if (m_dtTable_Select.Rows.Count == 0) { FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this); }

            //금액계산
            this.SelectSumView();
        }
        /// <summary>
        /// Builds the waiting detail list: one row per unlinked buy_d line, with the same filters
        /// as the summary. Zero totals are skipped in WHERE instead of HAVING. Like the summary
        /// builder, it consumes m_key_code or clears m_BuyMastUpdateNo.
        /// </summary>
        private string GetSqlSelect_Detail_New()
        {
            string _query = string.Empty;

            _query = "";
            _query = " select @RNUM:=@RNUM + 1 as mkey, a.* ";
            if (this.cmbOrderType.SelectedIndex == 0)
            {
                _query = _query + " , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";
            }
            else if (this.cmbOrderType.SelectedIndex == 1)
            {
                _query = _query + " , CONCAT('[',a.comp_name,']',' ',a.code1) AS comp_name_real";
            }
            else if (this.cmbOrderType.SelectedIndex == 2)
            {
                _query = _query + " , CONCAT('[',a.comp_sn,']',' ',a.comp_name) AS comp_name_real";
            }
            _query = _query + " from ( ";
            _query = _query + " select ";
            _query = _query + "   a.ocode, ";
            _query = _query + "   a.ccode as code, ";
            _query = _query + "   c.code1,  ";
            _query = _query + "   c.comp_sn, ";
            _query = _query + "   c.comp_name, ";
            //부가세0원일시 과세로 변경으로 인한 현상 수정
            if (chkNoTaxChangeYn.IsChecked == false)
            {
                // With the option off, tax_yn and its label come straight from tax_type, and a
                // null type is labelled exempt.
                _query = _query + "   b.tax_type as tax_yn,  ";
                _query = _query + "   CASE IFNULL(b.tax_type,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
            }
            else
            {
                // With the option on, a taxable line with vat 0 gets tax_yn 0 and the exempt
                // label. For example, tax_type 1 with vat 0 shows exempt, and with vat 500 it
                // shows taxable.
                _query = _query + "   CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn,  ";
                _query = _query + "   CASE IFNULL(b.tax_type,0) WHEN 0 THEN '면세' WHEN 1 THEN CASE IFNULL(b.vat,0) WHEN 0 THEN '면세' ELSE '과세' END ELSE '영세' END as tax_name,   ";
            }
            // A full yyyy-MM-dd date, so detail-mode headers split by day where summary headers
            // split by month.
            _query = _query + "   date_format(a.dealdate, '%Y-%m-%d') as dealdate,  ";
            _query = _query + "   CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname, b.pnorm AS pnorm, d.unit, ";
            _query = _query + "   b.qty, b.price,";
            _query = _query + "   b.sup_amt AS sup_amt,  ";
            _query = _query + "   b.vat AS vat,  ";
            _query = _query + "   b.tot_amt AS tot_amt, ";
            // midx and seq identify the single buy_d line. BuyPrn_Check_New links exactly that
            // line, and a double-click opens its master.
            _query = _query + "   b.midx,  ";
            _query = _query + "   b.seq, ";
            _query = _query + "   b.sup_amt AS sup_amt_back,  ";
            _query = _query + "   b.vat AS vat_back,  ";
            _query = _query + "   b.tot_amt AS tot_amt_back ";
            _query = _query + " , '' as gcode, '' as const_name ";
            _query = _query + " , c.taxptype ";
            _query = _query + " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";

            _query = _query + " , e.name AS cust_bankcode, c.cust_bankbook, c.cust_accountholder, c.cust_bank_remarks";
            _query = _query + " FROM buy_m a";
            _query = _query + " INNER JOIN buy_d b ON a.midx = b.midx";
            _query = _query + " INNER JOIN customers c ON a.ccode = c.code";
            // The inner join to product_m supplies the unit, so only lines whose pcode exists in
            // product_m are listed.
            _query = _query + " INNER JOIN product_m d on b.pcode = d.code";
            _query = _query + " LEFT JOIN bank e ON c.cust_bankcode = e.code";
            _query = _query + " WHERE ";
            _query = _query + " b.taxno is null ";

            if (m_key_code == -1)
            {
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
                }
                _query = _query + string.Format(" and a.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

                // With the skip option at index 0, zero-total lines are dropped here per line,
                // before any grouping.
                if (this.cmb0Skip.SelectedIndex == 0)
                {
                    _query = _query + string.Format(" and b.tot_amt <> 0", 0);
                }

                if (this.CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", this.fbEmployees.Code);
                    }
                }
                else if (this.CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        _query = _query + string.Format(" and c.charge_code2 = {0}", this.fbEmployees.Code);
                    }
                }

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                    {
                        _query = _query + string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }


                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                    {
                        _query = _query + string.Format(" and c.code = {0}", this.fbCustomers.Code);
                    }
                    else
                    {
                        _query = _query + string.Format(" and c.code  {0}", this.fbCustomers.ResultMutiCode);
                    }
                }

                if (this.cmbGroup1.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate_code = {0}", this.cmbGroup1.SelectedValue);
                }

                if (this.cmbGroup2.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate2_code = {0}", this.cmbGroup2.SelectedValue);
                }

                if (this.cmbGroup3.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.cust_cate3_code = {0}", this.cmbGroup3.SelectedValue);
                }

                if (this.cmbTaxptype_Stand.SelectedIndex > 0)
                {
                    _query = _query + string.Format(" AND c.taxptype = {0}", this.cmbTaxptype_Stand.SelectedValue);
                }

                _query = _query + " AND c.taxptype <> 4";

                if (rdoVat_Tax.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 1");
                }

                if (rdoVat_Free.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 0");
                }

                if (rdoVat_Zero.IsChecked == true)
                {
                    _query = _query + string.Format(" and b.tax_type = 2");
                }
            }
            else
            {
                _query = _query + string.Format(" AND a.midx = {0}", m_key_code);
                _query = _query + " AND c.taxptype <> 4";
            }
            // The running-number variable is reset in the same statement, so mkey starts at 1 for
            // every query.
            _query = _query + " ) as a, (select @RNUM:=0) as b";

            // Consumes m_key_code, or clears m_BuyMastUpdateNo, exactly as the summary builder
            // does.
            if (m_key_code != -1)
            {
                this.m_key_code = -1;
            }
            else
            {
                this.m_BuyMastUpdateNo = -1;
            }

            return _query;
        }
        #region Et Event Sub

        /// <summary>
        /// Any search-box query request simply clicks the query button, so all queries go through
        /// btnQuery_Click.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection was set during loading, so no query
            // runs before the screen is ready.
            if (e.RemovedItems.Count == 0) { return; }
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Returns the key-field value of a dataGrid1 row, or null for negative handles, such as
        /// group rows, that have no data row.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }

            DataRowView dr = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            return dr.Row[this.m_dbObject.KeyField].ToString();
        }
        #endregion

        /// <summary>
        /// Requeries after every customer search, whether or not a customer was found.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            #region
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            #endregion
        }

        #region 그룹형 이벤트

        /// <summary>
        /// The chosen category is saved before requerying. A null SelectedValue writes back the
        /// existing saved value, so the stored choice is unchanged.
        /// </summary>
        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup1.Items.Count == 0) { return; }
            if (this.cmbGroup1.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbGroup1", this.cmbGroup1.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("cmbGroup1", this.m_cfgForm.GetValue("cmbGroup1", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup2.Items.Count == 0) { return; }
            if (this.cmbGroup2.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbGroup2", this.cmbGroup2.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("cmbGroup2", this.m_cfgForm.GetValue("cmbGroup2", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup3.Items.Count == 0) { return; }
            if (this.cmbGroup3.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbGroup3", this.cmbGroup3.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("cmbGroup3", this.m_cfgForm.GetValue("cmbGroup3", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion

        /// <summary>
        /// The combo handlers below all follow the same pattern: skip the initial selection, save
        /// the new index under the key that Window_Loaded or Set_Form restores, then requery.
        /// </summary>
        private void cmbPublishType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            this.m_cfgForm.SetValue("발행구분", this.cmbPublishType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOrderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            this.m_cfgForm.SetValue("정렬구분", this.cmbOrderType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOrderIng_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("정렬차순", this.cmbOrderIng.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOrderType_p_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            this.m_cfgForm.SetValue("정렬구분_P", this.cmbOrderType_p.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOrderIng_p_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("정렬차순_P", this.cmbOrderIng_p.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }


        /// <summary>
        /// The waiting-mode taxptype index is saved under its own key, and Set_Form restores it
        /// whenever the waiting mode is shown.
        /// </summary>
        private void cmbTaxptype_Stand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("계산서형태_대기", this.cmbTaxptype_Stand.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// The issued-mode taxptype index uses a separate key, so each mode keeps its own filter.
        /// </summary>
        private void cmbTaxptype_Take_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("계산서형태_내역", this.cmbTaxptype_Take.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }


        /// <summary>
        /// A user change of office, outside Set_Form, points the customer finder at the new office,
        /// clears any chosen customer because it may belong to the old office, and requeries.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbOffice.Items.Count == 0) { return; }

            if (this.m_ChangeOcodeSearchYn)
            {
                // The finder is only reset when the office actually changed, so reselecting the
                // same office keeps the chosen customer.
                if (this.m_parm_cust.Ocode != int.Parse(this.cmbOffice.SelectedValue.ToString()))
                {
                    this.m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    this.m_parm_cust.BizMode = BizMode.BUY;
                    this.m_parm_cust.IsAllowMultiSelect = true;
                    this.fbCustomers.Parms = this.m_parm_cust;
                    this.fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }

                #region
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                #endregion
            }
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            this.m_cfgForm.SetValue("CmbUserType", this.CmbUserType.SelectedIndex.ToString());
            // The choice between the two charge columns only matters when an employee is picked,
            // so without one no query runs.
            if (this.fbEmployees.Code != string.Empty)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void cmb0Skip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmb0Skip.Items.Count == 0) { return; }
            this.m_cfgForm.SetValue("cmb0Skip", this.cmb0Skip.SelectedIndex.ToString());

            #region
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            #endregion
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            #region
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            #endregion
        }

        /// <summary>
        /// When Enter moves the focus in the waiting grid, a column that is not editable is skipped
        /// by moving one cell further. This only happens while Enter is down or the grid reports
        /// that Enter was pressed.
        /// </summary>
        private void dataGrid1_Select_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            // 그리드에서 [입력]키가 눌려졌을때 처리 - [입력] 옵션이 적용되었을때만 실행하게 했습니다.
            if (!Keyboard.IsKeyDown(Key.Return) && !this.dataGrid1_Select.IsEnterKeyPressed)
            {
                return;
            }

            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                this.dataview_select.MoveNextCell();
            }
        }

        /// <summary>
        /// Treats a column as a stop unless it does not exist or its AllowEditing is explicitly
        /// False. Default and True both count as editable.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bResult = true;

            if (this.dataGrid1_Select.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid1_Select.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Dispatches a cell edit in the waiting grid. Text edits are accepted at once, and a
        /// tot_amt edit re-splits the amount into supply and VAT. It always returns true.
        /// </summary>
        private bool CellValueChange(DataRow _dtRow, string _fieldName, int _listindex)
        {
            switch (_fieldName)
            {
                case "pname":
                    _dtRow.AcceptChanges();
                    break;
                case "pnorm":
                    _dtRow.AcceptChanges();
                    break;
                case "unit":
                    _dtRow.AcceptChanges();
                    break;
                case "tot_amt":
                    CellValueChanged_Total(_dtRow);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Splits an edited total into supply amount and VAT. Tax_yn 0 and 2 take the whole total
        /// as supply with VAT 0. For example, a zero-rated total of 5000 gives sup_amt 5000 and vat
        /// 0. Tax_yn 1 takes VAT from FnPrice.CalcVatIncluding and the rest as supply.
        /// </summary>
        private bool CellValueChanged_Total(DataRow _dtRow)
        {
            int tTaxType = GVar.ConfigDB.OptTaxRoundType;

            double vt_Suppamt = 0;
            double vt_Vatamt = 0;
            int iTaxType = 1;

            // The cell is cast straight to double, so the column must hold a double value.
            double vt_TotalAmt = (double)_dtRow["tot_amt"];

            if (int.Parse(_dtRow["tax_yn"].ToString()) == 0)
            {
                iTaxType = 0; //면세
            }
            else if (int.Parse(_dtRow["tax_yn"].ToString()) == 1)
            {
                iTaxType = 1; //과세
            }
            else if (int.Parse(_dtRow["tax_yn"].ToString()) == 2)
            {
                iTaxType = 0; //영세
            }

            if (iTaxType == 0) //면세
            {
                vt_Suppamt = vt_TotalAmt;
                vt_Vatamt = 0;
            }
            else
            {
                vt_Vatamt = DbObject.FnPrice.CalcVatIncluding(vt_TotalAmt);
                vt_Suppamt = vt_TotalAmt - vt_Vatamt;
            }

            _dtRow["sup_amt"] = vt_Suppamt;
            _dtRow["vat"] = vt_Vatamt;
            // Accepting the row keeps these recalculated cells from staying as pending changes
            // that RejectChanges could undo.
            _dtRow.AcceptChanges();

            return true;
        }

        private void dataview_select_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // CmbBox 문제로...
            if (e.OldValue == e.Value)
                return;

            // The row handle is mapped to the table index because the grid is grouped and sorted,
            // so handle order differs from table order.
            int _listIndex = this.dataGrid1_Select.GetListIndexByRowHandle(e.RowHandle);
            DataRow _drrow;
            _drrow = m_dtTable_Select.Rows[_listIndex];

            if (!this.CellValueChange(_drrow, e.Column.FieldName, _listIndex))
            {
                _drrow.RejectChanges();
            }

            // After an edit the selection totals and both grid summaries are refreshed, so the
            // figures shown match the edited amounts.
            SelectSumView();
            this.dataGrid1_Select.UpdateGroupSummary();
            this.dataGrid1_Select.UpdateTotalSummary();
        }

        private void dataview_select_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            DataRowView _drrow = e.Row as DataRowView;
        }

        /// <summary>
        /// Recomputes tot_amt as supply plus VAT plus dc. For example, 10000 + 1000 + 0 gives
        /// 11000. It reads a dc column from the row, so the row's table must have one.
        /// </summary>
        private void CalcCell(int _Row)
        {
            DataRow _drrow;

            int _listIndex = this.dataGrid1_Select.GetListIndexByRowHandle(_Row);
            _drrow = m_dtTable_Select.Rows[_listIndex];

            double vt_Suppamt = double.Parse(_drrow["sup_amt"].ToString());
            double vt_Vatamt = double.Parse(_drrow["vat"].ToString());
            double vt_Dc = double.Parse(_drrow["dc"].ToString());

            _drrow["tot_amt"] = (vt_Suppamt + vt_Vatamt + vt_Dc);
        }


        /// <summary>
        /// A left double-click on a detail waiting row opens its purchase master in the entry panel
        /// of the active registration mode. An existing panel is reloaded instead of a second one
        /// being created.
        /// </summary>
        private void dataview_select_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            // Summary rows have no midx of their own, so the summary view never opens an entry
            // panel.
            if (rdoGrid_Sum.IsChecked == true)
            {
                return;
            }


            // No focused data row, for example when a group row is double-clicked, means nothing
            // to open.
            if (this.dataGrid1_Select.View.FocusedRowHandle < 0)
            {
                return;
            }

            DataRowView currentrow = this.dataGrid1_Select.GetRow(this.dataGrid1_Select.View.FocusedRowHandle) as DataRowView;
            if (currentrow["midx"].ToString() == "" || currentrow["midx"].ToString() == null)
            {
                return;
            }

            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")     // (1개 차변 다건 대변)
            {
                SaleSaveUC panel = null;
                panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName("SaleSaveUC_BUY", true) as SaleSaveUC;
                if (panel == null)
                {
                    // When no panel is open, a new one is created for this master and shown as an
                    // MDI child.
                    panel = new SaleSaveUC(BizMode.BUY, int.Parse(currentrow["midx"].ToString()));
                    ((MainWindow)App.Current.MainWindow).MdiChildShow(panel);
                }
                else
                {
                    panel.RefreshDataTable(int.Parse(currentrow["midx"].ToString()), -1);
                }
            }
            else  // (1건거래 100건 상세)
            {
                SaleSaveUC2 panel = null;
                panel = ((MainWindow)App.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_BUY", true) as SaleSaveUC2;
                if (panel == null)
                {
                    panel = new SaleSaveUC2(BizMode.BUY, int.Parse(currentrow["midx"].ToString()));
                    ((MainWindow)App.Current.MainWindow).MdiChildShow(panel);
                }
                else
                {
                    panel.RefreshDataTable(int.Parse(currentrow["midx"].ToString()), -1, -1);
                }
            }
        }


        /// <summary>
        /// Posts an account-book voucher for one purchase invoice. The supply amount and VAT are
        /// debited and the customer's purchase account is credited with the sum. Amounts of lines
        /// whose master has acnt_stat 2 are subtracted first. The voucher is linked back to the
        /// header, and the masters' acnt_stat is advanced. _bOption skips both the sealed check and
        /// the status update.
        /// </summary>
        private void InsertAccountbook_Det(int _iNidx, bool _bOption = false)
        {
            string _query = string.Empty;

            bool bsealedyn = false;
            string _sconcat = string.Empty;
            DateTime _writeDate;

            DataTable odtTax;
            int _midx;

            AccountBookCreate _dbObj = new AccountBookCreate(GVar.Db);

            DataTable odtSale, odtPurchase;
            double vnetAmtIn = 0, vnetVatIn = 0, vnetAmtOut = 0, vnetVatOut = 0;


            if (_bOption)
            {
                bsealedyn = false;
            }
            else
            {
                // True when any line on this invoice belongs to a master with acnt_stat 2. That
                // switches to the sealed path, which subtracts those lines.
                bsealedyn = this.GetSaleAccountbookYn(_iNidx);
            }


            // The voucher date is the invoice's writedate. If the header is missing, nothing is
            // posted.
            _query = "SELECT a.writedate FROM buy_tax_m AS a WHERE a.midx = " + _iNidx;
            odtTax = GVar.Db.GetDataTable(_query, true, false);

            if (odtTax == null)
            {
                return;
            }

            if (odtTax.Rows.Count == 0)
            {
                return;
            }

            _writeDate = (DateTime)odtTax.Rows[0]["writedate"];


            string _cresCode = string.Empty;

            //적요
            string detail = Properties.Resources.Str05660 + _iNidx.ToString() + "]";
            // detail defaults to a resource text plus the invoice number and a closing bracket. It
            // is replaced below by an item summary when lines are found.
            int rCount = 0;

            // On the sealed path, the item summary counts only lines whose master is not at status
            // 2, because those are the ones this voucher covers.
            if (bsealedyn)
            {
                _query = "SELECT d.pname";
                _query += " FROM buy_m AS m";
                _query += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                _query += " WHERE d.taxno = " + _iNidx;
                _query += " AND m.acnt_stat <> 2";
                _query += " ORDER BY d.seq";

                DataTable rtable = GVar.Db.GetDataTable(_query, true, false);

                if (rtable != null)
                {
                    rCount = rtable.Rows.Count;
                    if (rCount > 0)
                    {
                        // The first item name is used, followed by the number of other lines
                        // between two resource texts. For example, four lines give the first name
                        // with 3.
                        detail = rtable.Rows[0]["pname"].ToString();
                        if (rCount > 1)
                        {
                            rCount--;
                            detail = detail + Properties.Resources.Str04418 + rCount.ToString() + Properties.Resources.Str03460;
                        }
                    }
                }

                //매출차감
                _query = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat";
                // Sums the supply amount and VAT of the status-2 lines per customer. The inner
                // join to account_cust means those amounts are only subtracted when the customer
                // has an account entry.
                _query += " FROM";
                _query += " (SELECT d.taxno AS midx, m.ccode, SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
                _query += " FROM buy_m AS m";
                _query += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                _query += " WHERE d.taxno = " + _iNidx;
                _query += " AND m.acnt_stat = 2";
                _query += " GROUP BY d.taxno, m.ccode) as a";
                _query += " INNER JOIN account_cust AS b ON a.ccode = b.ccode";


                // Only the first row is read, so the subtraction assumes one customer per invoice,
                // which PrnTaxNO guarantees by starting a new header for each customer.
                odtSale = GVar.Db.GetDataTable(_query, true, false);
                if (odtSale != null && odtSale.Rows.Count > 0)
                {
                    vnetAmtIn = (double)odtSale.Rows[0]["sumamt"];
                    vnetVatIn = (double)odtSale.Rows[0]["sumvat"];
                }

            }
            else
            {
                // Outside the sealed path, the item summary comes from the invoice's own detail
                // lines in seq order.
                _query = "SELECT d.pname";
                _query += " FROM buy_tax_m AS m";
                _query += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
                _query += " WHERE";
                _query += " m.midx = " + _iNidx;
                _query += " ORDER BY d.seq";

                DataTable rtable = GVar.Db.GetDataTable(_query, true, false);

                if (rtable != null)
                {
                    rCount = rtable.Rows.Count;
                    if (rCount > 0)
                    {
                        detail = rtable.Rows[0]["pname"].ToString();
                        if (rCount > 1)
                        {
                            rCount--;
                            detail = detail + Properties.Resources.Str04418 + rCount.ToString() + Properties.Resources.Str03460;
                        }
                    }
                }
            }


            //거래처 결산정보
            _cresCode = "25100";

            //계산서
            _query = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat, c.acnt_code_buy";
            // Totals the invoice's detail lines together with the customer's account entry and
            // purchase account code. Without a matching account_cust or customers row, no voucher
            // is posted.
            _query += " FROM";
            _query += " (((SELECT m.midx, m.ccode, SUM(sup_amt) AS sumamt, SUM(vat) AS sumvat";
            _query += " FROM buy_tax_m AS m";
            _query += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
            _query += " WHERE m.midx = " + _iNidx;
            _query += " GROUP BY m.midx, m.ccode) AS a";
            _query += " INNER JOIN account_cust AS b ON a.ccode = b.ccode)";
            _query += " INNER JOIN customers AS c ON a.ccode = c.code)";

            odtPurchase = GVar.Db.GetDataTable(_query, true, false);
            if (odtPurchase == null)
            {
                return;
            }

            if (odtPurchase.Rows.Count == 0)
            {
                return;
            }

            vnetAmtOut = (double)odtPurchase.Rows[0]["sumamt"];
            vnetVatOut = (double)odtPurchase.Rows[0]["sumvat"];

            //구매계산서에서 매출발행건 차감--
            vnetAmtOut = vnetAmtOut - vnetAmtIn;
            // Subtracts the status-2 part. For example, an invoice of 100000 plus 10000 VAT with
            // status-2 lines of 40000 plus 4000 posts 60000 plus 6000.
            vnetVatOut = vnetVatOut - vnetVatIn;
            //--

            if (bsealedyn)
            {
                // On the sealed path, a net of zero means every line was already covered, so no
                // voucher is created.
                if (vnetAmtOut + vnetVatOut == 0)
                {
                    return;
                }
            }


            // The credit account comes from the customer's acnt_code_buy and replaces the default
            // set above.
            _cresCode = odtPurchase.Rows[0]["acnt_code_buy"].ToString();


            //회계마스터 등록
            _midx = _dbObj.CreateMaster(_writeDate, GVar.LoginUser.OfficeCode, DataInputPath.ACNT_AUTO_TAX_BUY, -1, "");

            //차대정보 등록

            _dbObj.AddDetail(AccountBookType.Debit, "14600", vnetAmtOut, 0, detail.ToString(), odtPurchase.Rows[0]["code"].ToString(), -1, 0);
            // The VAT debit line is only added when there is VAT. Debits always equal the single
            // credit line. For example, 60000 and 6000 are debited and 66000 is credited.
            if (vnetVatOut != 0)
            {
                _dbObj.AddDetail(AccountBookType.Debit, "13500", vnetVatOut, 0, detail, odtPurchase.Rows[0]["code"].ToString(), -1, 0);
            }
            _dbObj.AddDetail(AccountBookType.Credit, _cresCode, vnetAmtOut + vnetVatOut, 0, detail, odtPurchase.Rows[0]["code"].ToString(), -1, 0);


            // Storing the voucher number on the header is what lets DeleteTax find and delete the
            // voucher when the invoice is cancelled. The result of this update is not checked.
            _query = "update buy_tax_m set";
            _query += " accountbook_code = " + _midx;
            _query += " where";
            _query += " midx = " + _iNidx;

            GVar.Db.ExecuteNonQuery(_query);

            // Masters of the invoiced lines move from acnt_stat 0 to 1. UpdateAcntStat_BaseNoTax
            // reverses this on cancellation.
            if (!_bOption)
            {
                this.UpdateAcntStat_BaseTax(_iNidx);
            }


            //아마란스10
            if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002")
            {
                // For the two database users, the new voucher is passed to m_ModAmaranth10 once it
                // exists.
                this.m_ModAmaranth10.TransInsert(_midx);
            }
        }

        /// <summary>
        /// Returns true only when at least one line linked to this invoice belongs to a master with
        /// acnt_stat 2. A null table or a zero count returns false.
        /// </summary>
        private bool GetSaleAccountbookYn(int _iNidx)
        {
            string _query = string.Empty;

            DataTable odtList = null;

            _query = "";
            _query = _query + "SELECT COUNT(*) AS cnt";
            _query = _query + " FROM buy_m AS m";
            _query = _query + " INNER JOIN buy_d AS d ON m.midx = d.midx";
            _query = _query + " WHERE";
            _query = _query + " d.taxno = " + _iNidx;
            _query = _query + " AND m.acnt_stat = 2";

            odtList = GVar.Db.GetDataTable(_query, true, false);
            if (odtList == null)
            {
                return false;
            }

            if (odtList.Rows.Count == 1)
            {
                if (int.Parse(odtList.Rows[0]["cnt"].ToString()) > 0)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Sets acnt_stat from 0 to 1 for each purchase master that has a line on this invoice.
        /// Masters already at 1 or 2 are not in the list and stay unchanged. Each update's result
        /// is not checked.
        /// </summary>
        private void UpdateAcntStat_BaseTax(int _iNidx)
        {
            string _query = string.Empty;

            DataTable odtList = null;

            _query = "";
            _query = _query + "SELECT m.midx";
            _query = _query + " FROM buy_m AS m";
            _query = _query + " INNER JOIN buy_d AS d ON m.midx = d.midx";
            _query = _query + " WHERE";
            _query = _query + " d.taxno = " + _iNidx;
            _query = _query + " AND m.acnt_stat = 0";
            _query = _query + " GROUP BY m.midx";

            odtList = GVar.Db.GetDataTable(_query, true, false);
            if (odtList == null)
            {
                return;
            }

            if (odtList.Rows.Count > 0)
            {
                for (int i = 0; i < odtList.Rows.Count; i++)
                {
                    DataRow dr = odtList.Rows[i];

                    _query = "";
                    _query = _query + "UPDATE buy_m SET";
                    _query = _query + " acnt_stat = 1";
                    _query = _query + " WHERE";
                    _query = _query + " midx = " + dr["midx"].ToString();

                    GVar.Db.ExecuteNonQuery(_query);
                }
            }

        }

        /// <summary>
        /// Deletes a voucher master through AccountBookCreate and passes on its success. DeleteTax
        /// only shows a message on false.
        /// </summary>
        private bool DeleteAccountbook(int _iMstIdx)
        {
            AccountBookCreate _dbObj = new AccountBookCreate(GVar.Db);

            if (_dbObj.DeleteMaster(_iMstIdx))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Both expander handlers store the new state as "True" or "False", which Window_Loaded
        /// reads back with bool.Parse.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Saves the two mode flags as opposites, so exactly one is "True" in configuration. It
        /// then rebuilds the layout for the mode and requeries.
        /// </summary>
        private void rdoRePrn_Take_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoRePrn_Take", this.rdoRePrn_Take.IsChecked.ToString());
            if (rdoRePrn_Take.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoRePrn_Stand", "False");
            }
            else
            {
                this.m_cfgForm.SetValue("rdoRePrn_Stand", "True");
            }
            this.Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Mirror of the issued-mode handler: stores the opposite flags, applies the layout and
        /// requeries.
        /// </summary>
        private void rdoRePrn_Stand_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoRePrn_Stand", this.rdoRePrn_Stand.IsChecked.ToString());
            if (rdoRePrn_Stand.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoRePrn_Take", "False");
            }
            else
            {
                this.m_cfgForm.SetValue("rdoRePrn_Take", "True");
            }
            this.Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// The grid radio is saved before the query, so the query and a later load see the same
        /// choice.
        /// </summary>
        private void rdoGrid_Sum_Click(object sender, RoutedEventArgs e)
        {
            this.SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoGrid_Detail_Click(object sender, RoutedEventArgs e)
        {
            this.SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Writes both grid flags so they are always opposite. If neither radio is checked, nothing
        /// is written.
        /// </summary>
        private void SetRdoGridNum()
        {
            if (rdoGrid_Sum.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoGrid_Sum", "True");
                this.m_cfgForm.SetValue("rdoGrid_Detail", "False");
            }
            else if (rdoGrid_Detail.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoGrid_Sum", "False");
                this.m_cfgForm.SetValue("rdoGrid_Detail", "True");
            }
        }

        /// <summary>
        /// Switches the layout between issued and waiting mode. It sets which grid row is visible,
        /// the background, the label colours, which buttons and filters are enabled, and which sort
        /// and taxptype panels show. It also restores that mode's taxptype filter.
        /// </summary>
        private void Set_Form()
        {
            int iResult = 0;
            GridLengthConverter converter = new GridLengthConverter();

            // The issued mode gives the whole height to the first grid row and enables delete, not
            // save. Zero skipping does not apply to this list, so its combo is disabled.
            if (rdoRePrn_Take.IsChecked == true)
            {
                rdf_1.Height = (GridLength)converter.ConvertFromString("1*");
                rdf_2.Height = (GridLength)converter.ConvertFromString("0");

                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                this.rdoVat_Total.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoVat_Tax.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoVat_Free.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoVat_Zero.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoBill_General.Foreground = this.rdoRePrn_Take.Foreground;
                this.rdoBill_Random.Foreground = this.rdoRePrn_Take.Foreground;
                this.cmbPublishType.IsEnabled = true;
                this.btnSave.IsEnabled = false;
                this.btnDel.IsEnabled = true;
                this.cmbOffice.IsEnabled = true;
                this.cmb0Skip.IsEnabled = false;
                this.rdoBill_General.IsEnabled = true;
                this.rdoBill_Random.IsEnabled = true;
                this.dck_SOrder.Visibility = System.Windows.Visibility.Collapsed;
                this.dck_POrder.Visibility = System.Windows.Visibility.Visible;
                this.dck_Taxptype_Take.Visibility = System.Windows.Visibility.Visible;
                this.dck_Taxptype_Stand.Visibility = System.Windows.Visibility.Collapsed;

                iResult = 0;
                if (!int.TryParse(this.m_cfgForm.GetValue("계산서형태_내역", "0"), out iResult))
                {
                    iResult = 0;
                }
                this.cmbTaxptype_Take.SelectedIndex = iResult;
            }

            if (rdoRePrn_Stand.IsChecked == true)
            {
                // The waiting mode fixes the office to the login office and disables the combo.
                // The flag is turned off around the assignment so the office handler neither
                // clears the customer nor requeries.
                this.m_ChangeOcodeSearchYn = false;
                this.cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                this.m_ChangeOcodeSearchYn = true;

                rdf_1.Height = (GridLength)converter.ConvertFromString("0");
                rdf_2.Height = (GridLength)converter.ConvertFromString("1*");

                // Uses the SALE background, and the issued mode uses the BUY background, so the
                // two modes look different.
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                this.rdoVat_Total.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoVat_Tax.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoVat_Free.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoVat_Zero.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoBill_General.Foreground = this.rdoRePrn_Stand.Foreground;
                this.rdoBill_Random.Foreground = this.rdoRePrn_Stand.Foreground;
                this.cmbPublishType.IsEnabled = false;
                this.btnSave.IsEnabled = true;
                this.btnDel.IsEnabled = false;
                this.cmbOffice.IsEnabled = false;
                this.cmb0Skip.IsEnabled = true;
                this.rdoBill_General.IsEnabled = false;
                this.rdoBill_Random.IsEnabled = false;
                this.dck_SOrder.Visibility = System.Windows.Visibility.Visible;
                this.dck_POrder.Visibility = System.Windows.Visibility.Collapsed;
                // The customer finder is moved to the forced office only when it differs, clearing
                // the chosen customer. cmbOffice must therefore contain the login office for the
                // int.Parse to succeed.
                if (this.m_parm_cust.Ocode != int.Parse(this.cmbOffice.SelectedValue.ToString()))
                {
                    this.m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    this.m_parm_cust.BizMode = BizMode.BUY;
                    this.m_parm_cust.IsAllowMultiSelect = true;
                    this.fbCustomers.Parms = this.m_parm_cust;
                    this.fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }
                this.dck_Taxptype_Take.Visibility = System.Windows.Visibility.Collapsed;
                this.dck_Taxptype_Stand.Visibility = System.Windows.Visibility.Visible;

                iResult = 0;
                if (!int.TryParse(this.m_cfgForm.GetValue("계산서형태_대기", "0"), out iResult))
                {
                    iResult = 0;
                }
                this.cmbTaxptype_Stand.SelectedIndex = iResult;
            }
        }

        /// <summary>
        /// Each tax radio saves its own checked state and requeries, and the queries read the
        /// radios directly.
        /// </summary>
        private void rdoVat_Total_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoVat_Total", this.rdoVat_Total.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoVat_Tax_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoVat_Tax", this.rdoVat_Tax.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoVat_Free_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoVat_Free", this.rdoVat_Free.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoVat_Zero_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoVat_Zero", this.rdoVat_Zero.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Every selection change in the waiting grid refreshes the three totals below it.
        /// </summary>
        private void dataGrid1_Select_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            SelectSumView();
        }

        /// <summary>
        /// Sums supply, VAT and total over the selected waiting rows into the three text boxes. It
        /// shows zeros while the sum view is paused or nothing is selected.
        /// </summary>
        private void SelectSumView()
        {
            double dtSubTot = 0;
            double dtVatTot = 0;
            double dtTotalTot = 0;

            if (this.m_bSelectSumViewYn)
            {
                if (dataGrid1_Select.SelectedItems.Count > 0)
                {
                    foreach (DataRowView dr in this.dataGrid1_Select.SelectedItems)
                    {
                        dtSubTot = dtSubTot + Convert.ToDouble(dr.Row["sup_amt"]);
                        dtVatTot = dtVatTot + Convert.ToDouble(dr.Row["vat"]);
                        dtTotalTot = dtTotalTot + Convert.ToDouble(dr.Row["tot_amt"]);
                    }
                }
            }

            // The format adds thousands separators and up to five decimals, with no trailing
            // zeros. For example, 1234567.5 shows as "1,234,567.5" and 0 as "0", with separators
            // from the current culture.
            this.txt_Sup.Text = string.Format("{0:#,##0.#####}", dtSubTot);
            this.txt_Vat.Text = string.Format("{0:#,##0.#####}", dtVatTot);
            this.txt_Total.Text = string.Format("{0:#,##0.#####}", dtTotalTot);
        }

        /// <summary>
        /// The bill-type radios save their state and requery. They only filter the issued list, and
        /// Set_Form disables them in the waiting mode.
        /// </summary>
        private void rdoBill_General_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoBill_General", this.rdoBill_General.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void rdoBill_Random_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoBill_Random", this.rdoBill_Random.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// The saved value is the key BuyPrn_Check_New reads, so the checkbox and the taxno update
        /// always agree. The requery shows the lines with tax_yn recomputed.
        /// </summary>
        private void chkNoTaxChangeYn_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("매입세금계산서관리_부가세0원_면세_과세품일때", this.chkNoTaxChangeYn.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
    }
}
