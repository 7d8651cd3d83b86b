/*
 * Builds a sales or purchase tax-invoice report grid: the constructor picks the master and detail
 * tables from the business mode, Window_Loaded fills the filter controls from saved user settings,
 * and btnQuery_Click turns the current filter values into one SQL query whose rows fill dataGrid1,
 * grouped by customer. Almost every filter control writes its new value back to m_cfgForm and then
 * re-runs the query by raising btnQuery's Click event, so the grid follows each change. The master
 * and detail table names set in the constructor are used by the select, the initial row count and
 * the card-type update. From a grid row, a double-click or Enter either opens the matching invoice
 * form (MoveTaxUC) or, on the card column, rewrites the invoice's card type (Card_Charge) and then
 * re-queries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Drawing.Printing;
using MjLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class TaxReportUC : MdiChildCommon
    {
        /// <summary>
        /// Built with the business mode passed to the constructor; only its KeyField is read here,
        /// in GetRowKey.
        /// </summary>
        SaleTaxMstTable m_dbObject;             // 데이터 테이블에 연결할 개체
        /// <summary>
        /// Current query result bound as the grid's ItemsSource; it is replaced and disposed on
        /// each query, and MoveTaxUC and Card_Charge index its Rows by list position.
        /// </summary>
        System.Data.DataTable m_dtTable = null; // 데이타를 SQL에서 가져와서 그리드에 넣는 역할 담당

        /// <summary>
        /// Row count of the master table, read once when the form is first rendered.
        /// </summary>
        int m_countAll = -1;                    // 전체 코드 갯수, 새로고침시 사용
        /// <summary>
        /// Master and detail table names, set only for BUY or SALE; for any other mode both keep
        /// their empty initial value.
        /// </summary>
        string MainTable = string.Empty;
        string MainTable_Det = string.Empty;

        IConfigManager m_cfgForm = null;        // 폼에서 사용하는 환경 데이터에 접근하기 위한 변수
        IConfigManager m_cfgGrid = null;        // 그리드에서 사용하는 환경 데이터에 접근하기 위한 변수

        /// <summary>
        /// Decides which tables, title, panel name and electronic-invoice number column are used
        /// throughout the form.
        /// </summary>
        BizMode m_BizMode;
        string  m_Title_Name = string.Empty;
        /// <summary>
        /// Shared with fbCustomers and rebuilt in place when the office filter changes, so the
        /// customer picker follows the selected office.
        /// </summary>
        CustomersFindWindow.Params m_parm_cust;     // 거래처찾기에 넘겨지는 파라메터

        /// 생성자
        public TaxReportUC(BizMode _bizMode = BizMode.BOTH)
        {
            InitializeComponent();
            // Form settings are keyed by type name plus business mode, so SALE and BUY keep
            // separate saved filters; the grid settings hang off that config's ID.
            m_dbObject = new SaleTaxMstTable(GVar.Db, _bizMode);

            // 공통 사항
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_BizMode = _bizMode;

            // 재무회계 관리에서의 영업, 구매 구분
            switch (m_BizMode)
            {
                // Each mode sets its own panel background, title, panel Name, authority key and
                // table pair; m_Title_Name is the key checked in Window_ContentRendered.
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    Title = Properties.Resources.Str06301;
                    this.Name = BizMode.BUY.ToString();

                    m_Title_Name = this.GetType().Name + "_BUY";
                    MainTable = "buy_tax_m";
                    MainTable_Det = "buy_tax_d";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                    Title = Properties.Resources.Str06300;
                    this.Name = BizMode.SALE.ToString();

                    m_Title_Name = this.GetType().Name + "_SALE";
                    MainTable = "sale_tax_m";
                    MainTable_Det = "sale_tax_d";
                    break;
            }

            // 거래처찾기 파라메터 생성
            m_parm_cust = new CustomersFindWindow.Params("");
        }

        # region 초기화

        // 폼 로드시, 가장 먼저 실행되는 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int v = 0;

            // 공통속성 세팅
            if (!LoadedCommon(m_cfgForm))
            {
                // Stops loading here when the common setup fails, so none of the filters below are
                // filled.
                Close();
                return;
            }

            // 거래처 찾기 창 파라메터설정
            m_parm_cust.IsAllowMultiSelect = true;
            // Customer search starts scoped to the login user's office with multi-select enabled,
            // which is what makes ResultMutiCode available to the query.
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = m_BizMode;
            fbCustomers.Parms = m_parm_cust;

            // 날자 검색 범위 :: 이번달 1일 ~ 말일
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the first date back to day 1 and the second date to the last day of its month
            // by adding a month and subtracting that date's day, e.g. 17 March becomes 17 April,
            // minus 17 days gives 31 March; for 31 January, AddMonths gives 28 February
            // (non-leap), minus 28 days gives 31 January.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);
            
            // 공통 고정그룹 세팅
            FillComboBoxUtil.Fill(cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            FillComboBoxUtil.Fill(cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

            // The second argument to the office list differs when office-director support is on;
            // the top item is the ALL entry and the login office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice,
                                        OfficesTable.GetFillComboBoxData(false, 1, ""),
                                        FillComboBoxUtil.TopItemType.ALL,
                                        GVar.LoginUser.OfficeCode);
            }
            else 
            {
                FillComboBoxUtil.Fill(cmbOffice,
                OfficesTable.GetFillComboBoxData(false, 0, ""),
                FillComboBoxUtil.TopItemType.ALL,
                        GVar.LoginUser.OfficeCode);
            }
            // Index 0 and 1 choose which customer column the employee filter uses in
            // btnQuery_Click: charge_code for 0, charge_code2 for 1.
            List<KeyValuePair<int, string>> userType = new List<KeyValuePair<int, string>>();
            userType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            userType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            CmbUserType.ItemsSource = userType;
            // The remaining combos are restored by saved SelectedIndex, defaulting to 0, which is
            // the no-filter position in btnQuery_Click.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());
            
            cmbImmdType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbImmdType", "0").ToString());
            cmbTaxType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbTaxType", "0").ToString());
            cmbRecvedType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbRecvedType", "0").ToString());
            cmbCardType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCardType", "0").ToString());
            cmbPublishType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbPublishType", "0").ToString());

            // Keys match the c.taxptype codes labelled in GetSqlSelect; the -1 entry at index 0
            // means no filter, since btnQuery_Click only filters when SelectedIndex is above 0.
            List<KeyValuePair<int, string>> taxptype = new List<KeyValuePair<int, string>>();
            taxptype.Add(new KeyValuePair<int, string>(-1, Properties.Resources.Str00428));
            taxptype.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00396));
            taxptype.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02435));
            taxptype.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str08041));
            taxptype.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str08042));
            taxptype.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str14089));

            cmbTaxptype.ItemsSource = taxptype;
            cmbTaxptype.DisplayMemberPath = "Value";
            cmbTaxptype.SelectedValuePath = "Key";
            // The saved value is an index, not a key; an unparsable value falls back to index 0.
            if (!int.TryParse(m_cfgForm.GetValue("계산서형태", "0"), out v))
            {
                v = 0;
            }
            cmbTaxptype.SelectedIndex = v;

            // Expander state is stored as a bool string and written back by expander1_Collapsed
            // and expander1_Expanded.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            searchLimitBox.Setting(m_cfgForm);

            InitSpread();
        }

        // 그리드 구성
        private void InitSpread()
        {
            // Style and saved layout come from the grid config, so InitSpread must run after
            // m_cfgGrid is created in the constructor.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Quantity columns use the quantity decimal setting and all money columns the price
            // decimal setting; the summaries below reuse the same precision.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptPriceDecNum, false, false, true);

            // Group summaries give per-customer subtotals once btnQuery_Click groups on comp_name;
            // the total summaries give grand totals.
            dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddGroupSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("total", GVar.ConfigDB.OptPriceDecNum);

            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptPriceDecNum);

            // Counts rows through code1 and shows the count in the footer with the resource label.
            GridSummaryItem item = new GridSummaryItem { SummaryType = DevExpress.Data.SummaryItemType.Count, FieldName = "code1", DisplayFormat = Properties.Resources.Str03460 + ": {0}" };
            dataGrid1.TotalSummary.Add(item);
        }

        #endregion

        #region 폼이벤트
        // 폼이 처음 보여질 때 발생하는 이벤트
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view authority is checked against the mode-specific key set in the constructor,
            // and the form closes before any data is loaded when it fails.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
                return;
            }

            dtpDate.Focus();

            // Raising the Click event runs btnQuery_Click directly, giving the first load with the
            // filters restored in Window_Loaded.
            m_countAll = GVar.Db.GetRowCount(MainTable);

            // 자료를 불러온다.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        // 폼이 닫힐때 발생하는 이벤트
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and grid layout so the next open restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        #endregion

        #region opt_ 키보드 단축키 사용
        /// <summary>
        /// 키보드 단축키 사용
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 키보드 단축키 사용
            switch (e.Key)
            {
                case Key.F5:                // 자료 검색
                    // Each shortcut only acts with no modifier keys and marks the key handled so
                    // the grid does not process it too.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:                // 출력
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:                // 엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)     // 닫기
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #region 메인 메뉴 버튼들 클릭 이벤트

        // 인쇄
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own authority value; without it an information message is shown
            // and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }
            // 항목 타이틀은 그리드 내부에서 바꿀 수 있는 항목이기때문에.. 고정시킨다.
            MjDataGridPrintContent Print_Content = new MjDataGridPrintContent();

            Print_Content.Header.Title = Title;

            // 사업자등록번호
            string strSN = string.Empty;
            // The office's business number is read from offices; when it is non-empty it is
            // wrapped in parentheses and appended to the office name in the header.
            strSN = GVar.Db.GetMaxData("offices", "comp_sn", "code = " + GVar.LoginUser.OfficeCode);
            if (strSN != string.Empty)
            {
                strSN = "(" + strSN + ")";
            }
            Print_Content.Header.LeftText = GVar.LoginUser.OfficeName + strSN; // 영업소명
            // Prints the grid landscape with the form title as header.
            Print_Content.IsLandscape = true; // 가로인가?

            dataGrid1.PrintDialog(Print_Content, false);
        }

        // 엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
        }

        // 닫기 버튼
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 자료검색을 위한 이벤트 처리

        // 자료 검색
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is reset at the end; an exception in between would leave it set.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            string sQuery = GetSqlSelect();

            string sWhere = string.Empty;

            // 날짜 조건
            sWhere += string.Format(" and a.writedate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

            // 거래처 조건
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                // A multi-select result takes precedence; its text is inserted right after
                // a.ccode, so it must carry its own operator and value list. With no multi-select
                // result, a single Code gives an equality test, and with neither no customer
                // filter is added.
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sWhere+= string.Format(" and a.ccode = {0}",fbCustomers.Code);
                }
            }
            else
            {

                sWhere += string.Format(" and a.ccode {0}",fbCustomers.ResultMutiCode);

            }

            // 영업소 조건
            if (cmbOffice.SelectedIndex > 0)
            {
                // Index 0 of these combos is the ALL or top item, so only a later selection adds a
                // filter, using SelectedValue as the code.
                sWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
            }
            if (cmbGroup1.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
            }
            if (cmbGroup2.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
            }
            if (cmbGroup3.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
            }
            // 계산서형태 조건
            if (cmbTaxptype.SelectedIndex > 0)
            {
                // Filters on the selected key, e.g. index 3 has key 2, giving c.taxptype = 2.
                sWhere += string.Format(" AND c.taxptype = {0}", cmbTaxptype.SelectedValue);
            }

            // 담당자 구분에 따른 세팅
            if (CmbUserType.SelectedIndex == 0)
            {
                // The employee filter only applies when an employee is chosen; the user-type combo
                // picks which charge column it tests.
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    sWhere += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                }
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    sWhere += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                }
            }

            // These restrictions are appended to sQuery rather than sWhere, so they land right
            // after the last inner join and become part of its ON condition; for an inner join
            // this drops non-matching rows just as a WHERE clause would.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // 전사원 매출 확인을 막아놨습니다.
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    // With the add-on on, the total-customer authority decides the restriction;
                    // otherwise the (GV)OtherCustCharge_3CS authority does, and without it only
                    // customers charged to the login user remain.
                    sQuery += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }

            else
            {
                // (권한)전체거래처보기
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    sQuery += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }

            // 바로입금
            if (cmbImmdType.SelectedIndex != 0)
            {
                // Index 0 is no filter; index 1 gives immd_yn = 0 and index 2 gives immd_yn = 1.
                sWhere += string.Format(" and a.immd_yn = {0}", cmbImmdType.SelectedIndex - 1);
            }

            // 유형
            switch (cmbTaxType.SelectedIndex)
            {
                // Combo index 0 adds no filter; indexes 1 to 3 map to tax type enum values rather
                // than raw indexes.
                case 1: // 세금
                    sWhere += string.Format(" and a.tax_type = {0}", (int)TaxTypeEnum.SALE);
                    break;
                case 2: // 비과세
                    sWhere += string.Format(" and a.tax_type = {0}", (int)TaxTypeEnum.NOTAX);
                    break;
                case 3: // 의료비
                    sWhere += string.Format(" and a.tax_type = {0}", (int)TaxTypeEnum.ZERO);
                    break;
            }

            // 영수
            switch (cmbRecvedType.SelectedIndex)
            {
                // Receipt filter: index 1 and 2 map to TaxRigthType values; any other index adds
                // nothing.
                case 1: // 청구
                    sWhere += string.Format(" and a.recved_yn = {0}", (int)TaxRigthType.RECV);
                    break;
                case 2: // 영수
                    sWhere += string.Format(" and a.recved_yn = {0}", (int)TaxRigthType.REC);
                    break;
            }

            // 카드
            switch (cmbCardType.SelectedIndex)
            {
                // Card filter: indexes 1 to 3 map to TaxCardType values, which are the same
                // card_yn codes relabelled in GetSqlSelect.
                case 1: // 일반
                    sWhere += string.Format(" and a.card_yn = {0}", (int)TaxCardType.GENERAL);
                    break;
                case 2: // 카드
                    sWhere += string.Format(" and a.card_yn = {0}", (int)TaxCardType.CARD);
                    break;
                case 3: // 현영
                    sWhere += string.Format(" and a.card_yn = {0}", (int)TaxCardType.CASH);
                    break;
            }

            // 발행
            if (cmbPublishType.SelectedIndex > 0)
            {
                // Index 1 keeps invoices whose electronic number column is empty, index 2 those
                // where it is not; SALE uses etax_srvc_no and BUY etax_appv_no, matching the
                // publishtype column in GetSqlSelect.
                if (cmbPublishType.SelectedIndex == 1) // 일반
                {
                    if (m_BizMode == BizMode.SALE)
                        sWhere += string.Format(" and a.etax_srvc_no = ''");
                    else
                        sWhere += string.Format(" and a.etax_appv_no = ''");
                }
                else if (cmbPublishType.SelectedIndex == 2) // 전자
                {
                    if (m_BizMode == BizMode.SALE)
                        sWhere += string.Format(" and a.etax_srvc_no <> ''");
                    else
                        sWhere += string.Format(" and a.etax_appv_no <> ''");
                }
            }

            // 값이 있으면..
            if (sWhere != string.Empty)
            {
                // Every clause starts with a four-character " and" or " AND", so Substring(4)
                // drops the first one: " and a.writedate ..." becomes " WHERE a.writedate ...".
                // The date clause is always added, so this branch always runs.
                sQuery += " WHERE" + sWhere.Substring(4);
            }

            sQuery += " ORDER BY c.code, a.writedate";  // 거래처, 작성일 순
            
            // When the limit box is checked the finished query is wrapped with the row limit from
            // the box.
            if (searchLimitBox.IsChecked)
                sQuery = GVar.Db.MakeSqlLimit(sQuery, searchLimitBox.GetIntValue());

            // The old table is disposed before the new result replaces it.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            // Rows are unique per detail line, so the primary key is the master midx plus the
            // detail seq.
            m_dtTable = GVar.Db.GetDataTable(sQuery);
            // 유니크키 설정
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new[] { "midx", "seq" });
            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.ClearGrouping();
            
            // With data, rows are grouped by comp_name and all groups expanded; comp_name2 holds
            // the same text so the name can still show as a column while comp_name is the group.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.Columns["comp_name"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();
                dataGrid1.Columns.GetColumnByFieldName("comp_name2").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("comp_name2").ShowInColumnChooser = true;
            }

            // An empty result hides comp_name2 and shows a floating no-rows message instead.
            if (m_dtTable.Rows.Count == 0)
            {
                dataGrid1.SetColumnHidden("comp_name2", true);
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;            
        }

        // 쿼리문을 만든다.
        private string GetSqlSelect()
        {
            string sQuery = string.Empty;

            // Selects one row per detail line: customer fields from c, master fields from a, line
            // fields from b, plus text labels computed in SQL for the code columns.
            sQuery = " select ";
            sQuery += " c.code, c.code1, c.comp_sn, ";
            // Customer names get the customer code appended in brackets, so two customers with the
            // same name still form separate groups.
            sQuery += " CONCAT(c.comp_name,'[',c.code, ']') AS comp_name,";
            sQuery += " CONCAT(c.comp_alias,'[',c.code, ']') AS comp_alias,";
            sQuery += " CONCAT(c.comp_name,'[',c.code, ']') AS comp_name2,";
            sQuery += " c.ceo_name, ";
            sQuery += " a.writedate, a.midx, b.seq, b.dealdate, b.pname, b.pnorm, b.unit, ";
            // total is computed in SQL as supply amount plus VAT for each line.
            sQuery += " b.qty, b.price, b.sup_amt, b.vat, b.sup_amt + b.vat as total, ";
            sQuery += " a.recved_yn, ";
            sQuery += " case a.recved_yn when 0 then '청구' else '영수' end as recved_name, ";
            sQuery += " a.card_yn, ";
            sQuery += " case a.card_yn when 0 then '일반' when 1 then '카드' when 2 then '현영' else '일반' end as card_name, ";
            sQuery += " a.immd_yn, ";
            sQuery += " case a.immd_yn when 0 then '일반' when 1 then '임의' else '입금' end as immd_name, ";
            // The electronic number column differs by mode: etax_srvc_no for SALE and etax_appv_no
            // otherwise; an empty value is labelled as a paper invoice.
            if (m_BizMode == BizMode.SALE)
                sQuery += " case a.etax_srvc_no when '' then '일반' else '전자' end as publishtype, ";
            else
                sQuery += " case a.etax_appv_no when '' then '일반' else '전자' end as publishtype, ";
            sQuery += " b.remarks, a.remarks as remarks_m,  b.data_created, b.data_creator, ";
            sQuery += " b.data_updated, b.data_updater ";
            sQuery += " , c.taxptype";
            // Code 4 and any code not listed give a null label.
            sQuery += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";
            // Table names come from the constructor, so the same select serves both sales and
            // purchase tax tables.
            sQuery += " from " + MainTable + " as a ";
            sQuery += " inner join "+ MainTable_Det + " as b on a.midx = b.midx ";
            sQuery += " inner join customers as c on a.ccode = c.code ";

            // 감당영업소 설정
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With office-director support, only invoices whose office is a sub-office of the
                // login office are joined in.
                sQuery += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }

            return sQuery;
        }
        #endregion

        #region 자료 검색을 위한 검색 이벤트
        // 조회버튼 클릭 이벤트 처리 (재조회)
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // 검색 버튼 클릭을 발생시킨다
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        // 영업담당자
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection, as when Window_Loaded sets
            // SelectedIndex, so no query runs then.
            if (e.RemovedItems.Count == 0) return;

            // 검색 버튼 클릭을 발생시킨다
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        // 영업소분류(표준) :: 삭제됨
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same first-selection guard as above before re-querying.
            if (e.RemovedItems.Count == 0) return;
            // 검색 버튼 클릭을 발생시킨다
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        #endregion
        // 행의 키 값을 얻는다.
        private string GetRowKey(int _rowHandle)
        {
            // Negative row handles return null; otherwise the key field is read from the
            // DataRowView behind the grid row.
            if (_rowHandle < 0) return null;

            return ((dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row)[m_dbObject.KeyField].ToString();
        }

        #region 그리드 더블클릭 이벤트
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only the left button acts; a double-click on the card column edits the card type,
            // anywhere else it opens the invoice form.
            if (e.ChangedButton != MouseButton.Left) return;

            if (dataGrid1.CurrentColumn.FieldName == "card_name")
            {
                Card_Charge();
            }
            else
            {
                // 세금계산서 폼을 띄우는 행위
                MoveTaxUC();
            }
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // CurrentColumn can be null, so the name falls back to empty and Enter then opens the
            // invoice form.
            string sColumnName = dataGrid1.CurrentColumn == null ? string.Empty : dataGrid1.CurrentColumn.FieldName;

            if (e.Key == Key.Enter)
            {
                if (sColumnName == "card_name")
                {
                    Card_Charge();
                }
                else
                {
                    // 세금계산서 폼을 띄우는 행위
                    MoveTaxUC();
                }
            }
        }
        #endregion

        #region 거래처검색 창을 띄우는 버튼의 이벤트
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // 검색 버튼 클릭을 발생시킨다
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }
        #endregion


        #region 콤보 박스 변경 이벤트
        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection and empty lists; a null SelectedValue writes the saved
            // value back, so the setting stays as it was.
            if (e.RemovedItems.Count == 0 || cmbGroup1.Items.Count == 0) return;

            if (cmbGroup1.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup1", cmbGroup1.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup2.Items.Count == 0) return;

            if (cmbGroup2.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup2", cmbGroup2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup3.Items.Count == 0) return;

            if (cmbGroup3.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup3", cmbGroup3.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) return;
            // Only an office change rebuilds the customer picker parameters; -1 falls back to the
            // login office, and the chosen customer is cleared because it may not belong to the
            // new office.
            if (m_parm_cust.Ocode != int.Parse(cmbOffice.SelectedValue.ToString()))
            {
                m_parm_cust.IsAllowMultiSelect = true;
                if (int.Parse(cmbOffice.SelectedValue.ToString()) == -1)
                {
                    m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                }
                m_parm_cust.BizMode = m_BizMode;
                fbCustomers.Parms = m_parm_cust;
                fbCustomers.SetTextCode(System.DBNull.Value, System.DBNull.Value);
            }
            

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The user type is always saved, but the query only re-runs when an employee is
            // chosen, since without one the type adds no filter.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());
            if (fbEmployees.Code != string.Empty)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));

        }

        private void cmbImmdType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbImmdType.Items.Count == 0) return;
            // These combos save SelectedIndex, which is what Window_Loaded restores, then
            // re-query.
            m_cfgForm.SetValue("cmbImmdType", cmbImmdType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbTaxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbTaxType.Items.Count == 0) return;
            m_cfgForm.SetValue("cmbTaxType", cmbTaxType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbRecvedType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbRecvedType.Items.Count == 0) return;
            m_cfgForm.SetValue("cmbRecvedType", cmbRecvedType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbCardType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbCardType.Items.Count == 0) return;
            m_cfgForm.SetValue("cmbCardType", cmbCardType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void cmbPublishType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbPublishType.Items.Count == 0) return;
            m_cfgForm.SetValue("cmbPublishType", cmbPublishType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }
        #endregion

        #region 일반 함수
        // Tax UC 넘기기
        private void MoveTaxUC()
        {
            int midx = 0;
            string code = string.Empty;
            string name = string.Empty;
            int immd_yn = 0;            // 바로입금 여부
            // 세금계산서 폼으로 넘어간다.
            MdiChildCommon _parent;

            // The focused row handle is turned into a list index into m_dtTable; a negative index,
            // e.g. a group row, means nothing to open.
            int idx = dataGrid1.GetListIndexByRowHandle(dataview.FocusedRowHandle);
            if (idx < 0) return;
            DataRow dr = m_dtTable.Rows[idx];

            // A null midx becomes 0; for ordinary invoices 0 means the form is opened or found but
            // no invoice is loaded.
            midx = dr["midx"] == System.DBNull.Value ? 0 : (int)dr["midx"];
            immd_yn = int.Parse(dr["immd_yn"].ToString());
            code = dr["code"].ToString();
            name = dr["comp_name"].ToString();

            if (m_BizMode == BizMode.SALE) // 재무관리에서 영업계산서에 접근할때
            {
                // immd_yn 0 goes to the ordinary tax form and 1 to the immediate-deposit form; any
                // other value opens nothing.
                if (immd_yn == 0)         // 일반 계산서라면
                {
                    // An open panel is reused and handed the invoice; otherwise the form is
                    // created by type name, shown, then handed it, with the last SetResult
                    // argument true for an open panel and false for a new one.
                    _parent = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleTaxManageUC_"));
                    if (_parent != null)
                    {
                        if (midx != 0)
                            ((SaleTaxManageUC)_parent).SetResult(midx, midx, true, false, true, code, name, true);
                    }
                    else
                    {
                        _parent = Activator.CreateInstance(System.Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(_parent);

                        if (midx != 0)
                            ((SaleTaxManageUC)_parent).SetResult(midx, midx, true, false, true, code, name, false);
                    }
                }
                else if (immd_yn == 1)    // 바로 입금 매출건이라면
                {
                    // The immediate-deposit panel is found by a mode-specific tag; a new one gets
                    // midx in its constructor, an open one reloads with RefreshDataTable.
                    _parent = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleImmdTaxManageUC_SALE") as SaleSaveUC;
                    if (_parent == null)
                    {
                        _parent = new SaleImmdTaxManageUC(m_BizMode, midx);
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(_parent);
                    }
                    else
                    {
                        ((SaleImmdTaxManageUC)_parent).RefreshDataTable(midx);
                    }
                }
            }
            else // 재무관리에서 구매계산서에 접근할때
            {
                // Purchase mode follows the same pattern with the purchase tax form, whose
                // SetResult takes fewer flags.
                if (immd_yn == 0)
                {
                    _parent = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("BuyTaxManageUC_");
                    if (_parent != null)
                    {
                        if (midx != 0)
                            ((BuyTaxManageUC)_parent).SetResult(midx, midx, true, code, name, true);
                    }
                    else
                    {
                        _parent = Activator.CreateInstance(System.Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(_parent);

                        if (midx != 0)
                            ((BuyTaxManageUC)_parent).SetResult(midx, midx, true, code, name, false);
                    }
                }
                else if (immd_yn == 1)
                {
                    _parent = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleImmdTaxManageUC_BUY") as SaleSaveUC;
                    if (_parent == null)
                    {
                        _parent = new SaleImmdTaxManageUC(m_BizMode, midx);
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(_parent);
                    }
                    else
                    {
                        ((SaleImmdTaxManageUC)_parent).RefreshDataTable(midx);
                    }
                }
            }
        }
        #endregion

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers store the current IsExpanded value, so either event keeps the
            // setting in step.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void cmbTaxptype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Saves the index under the same key Window_Loaded reads, then re-queries.
            m_cfgForm.SetValue("계산서형태", cmbTaxptype.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        #region 카드매출용 ======================== 카드매출일 경우에만 사용
        private void Card_Charge()
        {
            string where = string.Empty;

            // The three choices are shown in this order and their index is written as card_yn,
            // matching codes 0, 1 and 2 labelled in GetSqlSelect.
            string[] CategoryStr = new string[] { Properties.Resources.Str02218, Properties.Resources.Str00894, Properties.Resources.Str03233 };

            int idx = dataGrid1.GetListIndexByRowHandle(dataview.FocusedRowHandle);
            if (idx < 0) return;
            DataRow dr = m_dtTable.Rows[idx];

            int midx = dr["midx"] == System.DBNull.Value ? 0 : (int)dr["midx"];
            int card_yn = int.Parse(dr["card_yn"].ToString());

            // The current card_yn is passed as the initially selected index; a null result means
            // the box was cancelled.
            int? category = MjWpfForms.InputBox.ShowComboBox(this.Owner, Properties.Resources.Str06298, CategoryStr, card_yn);

            // The update targets the master row by midx, so every detail line of that invoice
            // takes the new card type.
            if (category == null) return;

            where = " update " + MainTable + " set";
            where += " card_yn  = " + category.ToString();
            where += " where ";
            where += " midx = " + midx.ToString();

            // Zero or fewer affected rows shows a failure message and skips the re-query.
            if( GVar.Db.ExecuteNonQuery(where) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06299, Properties.Resources.Str01055);
                return;
            }

            // After a successful save a floating message is shown and the grid is re-queried so
            // the card label reflects the change.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);

            // 검색 버튼 클릭을 발생시킨다
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }
        #endregion
    }
}
