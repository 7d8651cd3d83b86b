/*
 * Lists electronic tax invoices collected from HomeTax for one office and date range, and in
 * purchase mode turns selected invoices into purchase slips, purchase tax invoices and accounting
 * entries, or undoes those links. btnQuery_Click builds the filter clause and appends it to the
 * base query from GetSqlSelect. The result lands in m_dtTable, which is bound to dataGrid1. Batch
 * actions walk the grid selection, write to the database row by row and patch the matching grid
 * rows in place. Per-invoice failures go into m_dtTable_Err and are shown in one dialog at the
 * end. Window_Loaded must set m_bWeblinkYn before InitSpread and before any query, because the
 * visible columns and the joins both depend on it.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// HomeTaxReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class HomeTaxReportUC : J3Main.MdiChildCommon
    {
        #region 변수
        /// <summary>
        /// Rows of the latest query, bound to dataGrid1. Batch routines change its rows in place
        /// and call AcceptChanges, so the grid shows the new link state without a requery.
        /// </summary>
        private DataTable m_dtTable;
        private SaleTaxMstTable m_dbObject;
        /// <summary>
        /// Per-user form settings. The key adds the biz mode to the type name, so the purchase and
        /// sales screens keep separate saved filters. The same object holds the expander state and
        /// the product option that HomeTaxProd_Sync reads.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private int m_countAll = -1;
        /// <summary>
        /// Supplies the searchable column list and the SQL fragment for the free-text search. Its
        /// settings are stored under the form config id plus "_FindSetup".
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        private BizMode m_BizMode;
        /// <summary>
        /// Name of the header table chosen in the constructor; MainTable_Det is the matching line
        /// table. Every query, row count and detail check on this screen reads these two names.
        /// </summary>
        private string MainTable = string.Empty;
        private string MainTable_Det = string.Empty;
        private string m_Title_Name = string.Empty;
        //홈텍스 데이터 Temp
        private DataTable m_dtTable_Err;
        //WEBLINK 정보
        private bool m_bWeblinkYn;
        /// <summary>
        /// Key of the accounting entry most recently created by InsertAccountbook_Det.
        /// HomeTaxSaveImmdTax sets it to 0 before use and writes it to h_accountbook_code, or NULL
        /// when it is still 0.
        /// </summary>
        private int immdacc;
        /// <summary>
        /// One-shot override used with sAcntFind. While it is true, InsertAccountbook_Det debits
        /// sAcntFind instead of the customer's acnt_etax_buy and then clears the flag, so
        /// ImmdSyncMain sets it again before each row.
        /// </summary>
        private bool bAcntFind = false;
        private string sAcntFind = "";

        /// <summary>
        /// Assigned only when DbUser is one of the two fixed names in the constructor. Every use
        /// below sits behind the same DbUser check, so it is never read while null.
        /// </summary>
        private BaseClasses.modAmaranth10 m_ModAmaranth10;

        #endregion

        #region 생성자
        /// <summary>
        /// BizMode selects the tables, title and panel colour. Only BUY and SALE assign table
        /// names; any other mode, including the default BOTH, leaves MainTable and MainTable_Det
        /// empty.
        /// </summary>
        public HomeTaxReportUC(BizMode _bizMode = BizMode.BOTH)
        {
            InitializeComponent();

            m_dbObject = new SaleTaxMstTable(GVar.Db, _bizMode);
            // The form config id is reused as the key for the grid layout config and the
            // find-setup config, so those three settings always stay paired.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_BizMode = _bizMode;

            // Name becomes the mode text ("BUY" or "SALE"). m_Title_Name joins the type name and
            // the mode with an underscore.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                    this.Title = "국세청홈텍스 자료조회(매입)";
                    this.Name = BizMode.BUY.ToString();
                    m_Title_Name = this.GetType().Name + "_" + BizMode.BUY.ToString();
                    MainTable = "buy_h_tax_m";
                    MainTable_Det = "buy_h_tax_d";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                    this.Title = "국세청홈텍스 자료조회(매출)";
                    this.Name = BizMode.SALE.ToString();
                    m_Title_Name = this.GetType().Name + "_" + BizMode.SALE.ToString();
                    MainTable = "sale_h_tax_m";
                    MainTable_Det = "sale_h_tax_d";
                    break;
                default:
                    break;
            }

            //이전홈텍스정보 Clear
            m_dtTable_Err = null;

            // The check compares the database user name with two literal values.
            // AccountDeleteMain, HomeTaxSaveImmdTax and ImmdDeleteMain repeat the same comparison
            // before touching m_ModAmaranth10.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
            {
                m_ModAmaranth10 = BaseClasses.modAmaranth10.Instance;
            }
        }
        #endregion

        #region 화면 이벤트 처리(로드/닫힘 등등)

        // 
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the screen closes before any combo, grid or find
            // setting is built.
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }
            //WEBLINK 체크
            if (GVar.ConfigDB.AddonWeblink)
            {
                m_bWeblinkYn = true;
            }
            else
            {
                m_bWeblinkYn = false;
            }

            // In every filter combo the key equals the position, and btnQuery_Click tests
            // SelectedIndex rather than the key. Reordering or inserting items therefore changes
            // which SQL condition an entry produces.
            List<KeyValuePair<int, string>> lstSyncCust = new List<KeyValuePair<int, string>>();
            lstSyncCust.Add(new KeyValuePair<int, string>(0, "[전체]"));
            lstSyncCust.Add(new KeyValuePair<int, string>(1, "매핑거래처만"));
            lstSyncCust.Add(new KeyValuePair<int, string>(2, "매핑거래처제외"));
            cmbSyncCust.ItemsSource = lstSyncCust;
            // The restored index is the value that cmbSyncCust_SelectionChanged saved. Setting it
            // here does not trigger a query, because that handler ignores changes with no removed
            // item.
            cmbSyncCust.SelectedIndex = int.Parse(m_cfgForm.GetValue("매핑거래처검색여부", "0"));

            // '거래처분류' 콤보박스 초기 설정
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            // The three category combos feed the c.cust_cate*_code conditions. Those conditions
            // are added only in weblink mode, and only when something past the top entry is
            // picked.
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));
            //웹링크가 아니면 동기화거래처 검색여부와 거래처분류 콤보박스 Visible'.Collapsed'
            if (m_bWeblinkYn)
            {
                // The mapping-filter and category panels appear only with the weblink add-on.
                // Without it, their combos are never read by btnQuery_Click.
                dck_SycnCust.Visibility = Visibility.Visible;
                dck_CustCateCode.Visibility = Visibility.Visible;
            }
            else
            {
                dck_SycnCust.Visibility = Visibility.Collapsed;
                dck_CustCateCode.Visibility = Visibility.Collapsed;
            }

            // Index 0, 1 or 2 picks h_writedate, h_issuedate or h_transdate. btnQuery_Click uses
            // that column for both the range filter and the ORDER BY.
            List<KeyValuePair<int, string>> lstDate = new List<KeyValuePair<int, string>>();
            lstDate.Add(new KeyValuePair<int, string>(0, "작성일자"));
            lstDate.Add(new KeyValuePair<int, string>(1, "발행일자"));
            lstDate.Add(new KeyValuePair<int, string>(2, "전송일자"));
            cmbDate.ItemsSource = lstDate;
            cmbDate.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자구분", "0"));

            // Index 1 filters h_tax_type = 1 and index 2 filters h_tax_type = 0, so the stored
            // codes run opposite to the list order.
            List<KeyValuePair<int, string>> lstTaxType = new List<KeyValuePair<int, string>>();
            lstTaxType.Add(new KeyValuePair<int, string>(0, "[전체]"));
            lstTaxType.Add(new KeyValuePair<int, string>(1, "전자세금계산서[과세,영세]"));
            lstTaxType.Add(new KeyValuePair<int, string>(2, "전자계산서[면세]"));
            cmbTaxType.ItemsSource = lstTaxType;
            cmbTaxType.SelectedIndex = int.Parse(m_cfgForm.GetValue("계산서분류", "0"));

            // Index 1 maps to h_kind = 0 and index 2 to h_kind = 1, an offset of one.
            List<KeyValuePair<int, string>> lstKindType = new List<KeyValuePair<int, string>>();
            lstKindType.Add(new KeyValuePair<int, string>(0, "[전체]"));
            lstKindType.Add(new KeyValuePair<int, string>(1, "일반세금계산서"));
            lstKindType.Add(new KeyValuePair<int, string>(2, "수정세금계산서"));
            cmbKindType.ItemsSource = lstKindType;
            cmbKindType.SelectedIndex = int.Parse(m_cfgForm.GetValue("계산서종류", "0"));

            // Issue types are matched by comparing h_isntype with these exact label texts.
            // Changing a label here without the matching literal in btnQuery_Click makes that
            // filter return nothing.
            List<KeyValuePair<int, string>> lstIssueType = new List<KeyValuePair<int, string>>();
            lstIssueType.Add(new KeyValuePair<int, string>(0, "[전체]"));
            lstIssueType.Add(new KeyValuePair<int, string>(1, "인터넷발급"));
            lstIssueType.Add(new KeyValuePair<int, string>(2, "ARS발급"));
            lstIssueType.Add(new KeyValuePair<int, string>(3, "VAN발급"));
            lstIssueType.Add(new KeyValuePair<int, string>(4, "ASP발급"));
            lstIssueType.Add(new KeyValuePair<int, string>(5, "자체발급"));
            lstIssueType.Add(new KeyValuePair<int, string>(6, "겸용서식발급"));
            lstIssueType.Add(new KeyValuePair<int, string>(7, "대리발급"));
            lstIssueType.Add(new KeyValuePair<int, string>(8, "모바일발급"));
            cmbIssueType.ItemsSource = lstIssueType;
            cmbIssueType.SelectedIndex = int.Parse(m_cfgForm.GetValue("발급유형", "0"));

            // Index 1 filters h_recved_yn = 0 and index 2 filters h_recved_yn = 1.
            List<KeyValuePair<int, string>> lstRecvedType = new List<KeyValuePair<int, string>>();
            lstRecvedType.Add(new KeyValuePair<int, string>(0, "[전체]"));
            lstRecvedType.Add(new KeyValuePair<int, string>(1, "청구"));
            lstRecvedType.Add(new KeyValuePair<int, string>(2, "영수"));
            cmbRecvedType.ItemsSource = lstRecvedType;
            cmbRecvedType.SelectedIndex = int.Parse(m_cfgForm.GetValue("청구/영수", "0"));

            //찾아보기 항목 설정
            m_FindSetupWindow.AddA("a.h_appv_no", "승인번호", FindSetupWindow.OperatorType.LIKE, true);
            // AddA registers text columns and AddN registers numeric amount columns, each with a
            // default operator. LoadRecentSetting runs only after every column has been
            // registered.
            m_FindSetupWindow.AddA("a.h_comp_name", "상호명", FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow.AddA("a.h_ceo_name", "대표자명", FindSetupWindow.OperatorType.ENDWITH, false);
            m_FindSetupWindow.AddA("a.h_comp_sn", "사업자등록번호", FindSetupWindow.OperatorType.ENDWITH, false);
            m_FindSetupWindow.AddA("a.h_addr", "주소", FindSetupWindow.OperatorType.ENDWITH, false);
            m_FindSetupWindow.AddA("a.h_email", "이메일", FindSetupWindow.OperatorType.ENDWITH, false);
            m_FindSetupWindow.AddA("a.h_pname", "대표상품", FindSetupWindow.OperatorType.ENDWITH, false);
            m_FindSetupWindow.AddA("a.h_remarks", "비고", FindSetupWindow.OperatorType.ENDWITH, false);
            m_FindSetupWindow.AddN("a.h_sup_amt", "공급가액", FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddN("a.h_vat", "세액", FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddN("a.h_tot_amt", "합계", FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            //작성일자를 해당월의 1일부터 마지막일까지 조회되도록 세팅
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // SelectedDate1 moves to day 1 of its month: day 17 plus (1 - 17) days is day 1.
            // SelectedDate2 moves one month forward and then back by that date's day number,
            // landing on the last day of its own month. Day 10 becomes day 10 of the next month,
            // minus 10 days. When AddMonths clamps a 31st to a 30th, subtracting 30 still lands on
            // the 31st.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-(dtpDate.SelectedDate2.AddMonths(1).Day));
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", bool.FalseString));

            // Restores the row-limit option; btnQuery_Click applies it through MakeSqlLimit when
            // it is checked.
            searchLimitBox.Setting(m_cfgForm);

            // The office combo defaults to the login user's office. It must be filled before the
            // warehouse combo and before any query, since both read its SelectedValue.
            FillComboBoxUtil.Fill(cmbOfficeNum, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            // Runs after m_bWeblinkYn is set, because InitSpread hides the mapping columns when
            // the flag is false.
            InitSpread();

            // In purchase mode the warehouse list comes from the selected office. The chosen
            // warehouse is later passed to ExportToTax and stored as scode on every purchase line.
            if (this.m_BizMode == BizMode.BUY)
            {

                //창고 세팅
                FillComboBoxUtil.Fill(cmbSname, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOfficeNum.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.NONE, null);
                dck_Sname.Visibility = Visibility.Visible;
                btnBuySync.Visibility = Visibility.Visible;
                spBuySync.Visibility = Visibility.Visible;
                // Both branches create the error table from the same empty layout. The batch
                // handlers call Clear on it, so it must exist before any button is pressed.
                m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            }
            else
            {
                m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
                // Sales mode hides the three link columns and keeps them out of the column
                // chooser; the slip, cash and accounting links are handled only in purchase mode.
                col_h_taxno.Visible = false;
                col_h_taxno.ShowInColumnChooser = false;
                col_h_cashno.Visible = false;
                col_h_cashno.ShowInColumnChooser = false;
                col_h_accountbook_code.Visible = false;
                col_h_accountbook_code.ShowInColumnChooser = false;
            }

            #region 출력권한처리
            // The cash-expense cancel button appears only for users who may delete in
            // CashBookSaveUC. The accounting-cancel button is enabled only with the accounting
            // license.
            if (GVar.Auth.GetValue("CashBookSaveUC", AuthorityType.DEL, false) == true)
            {
               
                btnCashDelete.Visibility = Visibility.Visible;//임의경비삭제
                spCashDelete.Visibility = Visibility.Visible;
            }

            //자총라이센스가 없으면 회계처리취소를 못하게 비활성
            if (GVar.License.IsAcntLicensed == true)
                btnAccountDelete.IsEnabled = true;
            else
                btnAccountDelete.IsEnabled = false;
            #endregion

        }

        // 스프레드 초기설정
        private void InitSpread()
        {
            // The three amount columns get number formatting, group sums and grand totals, all
            // with the price decimal count from the database config.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("h_sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("h_vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("h_tot_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("h_sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("h_vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("h_tot_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("h_sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("h_vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("h_tot_amt", GVar.ConfigDB.OptPriceDecNum);

            //WEBLINK 미설치 시 컬럼숨김
            if (m_bWeblinkYn == false)
            {
                // Without weblink, GetSqlSelect does not select these mapping and category
                // columns. They are hidden and removed from the column chooser so they cannot be
                // shown empty.
                this.dataGrid1.Columns["ccode"].Visible = false;
                this.dataGrid1.Columns["c_code1"].Visible = false;
                this.dataGrid1.Columns["c_code2"].Visible = false;
                this.dataGrid1.Columns["c_comp_name"].Visible = false;
                this.dataGrid1.Columns["cust_cate_name"].Visible = false;
                this.dataGrid1.Columns["cust_cate2_name"].Visible = false;
                this.dataGrid1.Columns["cust_cate3_name"].Visible = false;

                this.dataGrid1.Columns["ccode"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["c_code1"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["c_code2"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["c_comp_name"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["cust_cate_name"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["cust_cate2_name"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["cust_cate3_name"].ShowInColumnChooser = false;
            }


        }

        //화면이 그려진 후 이벤트 처리
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 
            if(GVar.License.IsDemoUser)
            {
                // Demo users get a notice only; the screen stays usable.
                System.Windows.MessageBox.Show("해당 화면은 데모버전에서는 테스트용으로 제공되며\n\n정품구매시 계속 본 기능을 사용하려면 별도(옵션)로 구매하셔야 합니다.", "확인");
            }


            dtpDate.Focus();
            m_countAll = GVar.Db.GetRowCount(MainTable, "");
        }

        // 창 닫을때 이벤트 처리
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Closes the find-setup window this screen owns, then saves the form settings and the
            // grid layout.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        // 키보드 눌렀을 때 이벤트 처리
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each function key fires its button only when no modifier is held. Handled stops the
            // key from routing further.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F2]홈텍스가져오기
            {
                btnHomeTax.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F4]임의경비처리취소
            {
                btnCashDelete.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F5]조회
            {
                btnQuery.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.F6 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F6]임의매입취소
            {
                btnBuyDelete.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F7]출력
            {
                btnPrint.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F8]엑셀저장
            {
                btnExcel.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.F9 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F9]매입연동하기
            {
                btnBuySync.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.F3 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // [F3]회계처리취소
            {
                btnAccountDelete.PerformClick();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                btnClose.PerformClick();
                e.Handled = true;
            }
        }

        // 출력버튼 클릭
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the print permission; without it, the screen shows a message and
            // prints nothing.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();

            string strUserName = string.Empty;

            printContent.Header.Title = this.Title;
            printContent.Header.CenterText = "(" + this.dtpDate.Text1 + "~" + this.dtpDate.Text2 + ")";

            string sCompNum = string.Empty;
            // Reads the registration number of the selected office. It is shown in parentheses
            // after the office name only when it is not empty.
            sCompNum = GVar.Db.GetMaxData("offices", "comp_sn", "code = " + int.Parse(cmbOfficeNum.SelectedValue.ToString()), false);
            if (sCompNum != string.Empty)
            {
                sCompNum = "(" + sCompNum + ")";
            }
            printContent.Header.LeftText = GVar.LoginUser.OfficeName + sCompNum;
            printContent.IsLandscape = true;
            // The printout is landscape, with the title and the selected date range as the centre
            // header text.
            dataGrid1.PrintDialog(printContent, false);
        }

        /// 엑셀버튼 클릭
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        /// 창닫기 버튼 클릭
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //국세청홈텍스에서 데이터 조회해와서 잠시 보관해두기만함.
        private void btnHomeTax_Click(object sender, RoutedEventArgs e)
        {
            // The collect window runs modally with its own biz mode. The grid is not requeried
            // afterwards, so new invoices appear on the next query.
            HomeTaxCollectWindow popUp = new HomeTaxCollectWindow(m_BizMode);
            popUp.Owner = this.Owner;
            popUp.ShowDialog();
        }

        // 조회버튼 클릭
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every filter is appended as a fragment that starts with a four-character " and"/"
            // AND" prefix. The date and office conditions are always added, so the clause is never
            // empty.
            Cursor = Cursors.Wait;

            string sSql = GetSqlSelect();
            string sWhr = string.Empty;
            string strSyncCust = string.Empty;
            //WEBLINK '동기화 거래처'를 설치한 경우에만
            if (m_bWeblinkYn == true)
            {
                //'동기화 거래처' 검색 where절 추가(매핑거래처, 매핑거래처제외)
                if (cmbSyncCust.SelectedIndex == 1) // 매핑거래처
                {
                    // "Mapped" means the name-based customer join found a customer (c.code),
                    // independent of the business-number mapping h3.
                    strSyncCust += " and c.code is not null";
                }
                else if (cmbSyncCust.SelectedIndex == 2) // 매핑거래처제외
                {
                    strSyncCust += " and c.code is null";
                }

                //'거래처분류' 검색 where절 추가 
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    // GetComboBoxEditString returns the comparison part that follows the column
                    // name, so the fragment reads as a complete condition.
                    strSyncCust += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory, false));
                }

                //'거래처분류' 검색 where절 추가 
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    strSyncCust += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory2, false));
                }

                //'거래처분류' 검색 where절 추가 
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    strSyncCust += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory3, false));
                }
            }

            //일자구분 where절 추가
            string DateType = string.Empty;

            // If none of the three indices is selected, DateType stays empty and both the range
            // condition and the sort use an empty column.
            if (cmbDate.SelectedIndex == 0)         //작성일자기준
            {
                DateType = $"a.h_writedate";
            }
            else if (cmbDate.SelectedIndex == 1)    //발행일자기준
            {
                DateType = $"a.h_issuedate";
            }
            else if (cmbDate.SelectedIndex == 2)    //전송일자기준
            {
                DateType = $"a.h_transdate";
            }

            // Dates are compared as text, using the picker's Text1 and Text2 strings inclusively.
            strSyncCust += string.Format(" and {0} between '{1}' and '{2}'", DateType, this.dtpDate.Text1, this.dtpDate.Text2);

            //계산서분류 where절 추가
            if (cmbTaxType.SelectedIndex == 1) //전자세금계산서[과세,영세]
            {
                // Tax type 1 is taxable or zero-rated e-tax invoices; 0 is tax-exempt invoices.
                strSyncCust += " and a.h_tax_type = 1";
            }
            else if (cmbTaxType.SelectedIndex == 2) //전자계산서[면세]
            {
                strSyncCust += " and a.h_tax_type = 0";
            }

            //계산서종류 where절 추가
            if (cmbKindType.SelectedIndex == 1) //일반세금계산서
            {
                // Kind 0 is a normal invoice and 1 is an amended invoice.
                strSyncCust += " and a.h_kind = 0";
            }
            else if (cmbKindType.SelectedIndex == 2) //수정세금계산서
            {
                strSyncCust += " and a.h_kind = 1";
            }

            //발급유형 where절 추가
            if (cmbIssueType.SelectedIndex == 1) //인터넷발급
            {
                // Each branch compares h_isntype with the label text from Window_Loaded.
                strSyncCust += " and a.h_isntype = '인터넷발급'";
            }
            else if (cmbIssueType.SelectedIndex == 2) //ARS발급
            {
                strSyncCust += " and a.h_isntype = 'ARS발급'";
            }
            else if (cmbIssueType.SelectedIndex == 3) //VAN발급
            {
                strSyncCust += " and a.h_isntype = 'VAN발급'";
            }
            else if (cmbIssueType.SelectedIndex == 4) //ASP발급
            {
                strSyncCust += " and a.h_isntype = 'ASP발급'";
            }
            else if (cmbIssueType.SelectedIndex == 5) //자체발급
            {
                strSyncCust += " and a.h_isntype = '자체발급'";
            }
            else if (cmbIssueType.SelectedIndex == 6) //겸용서식발급
            {
                strSyncCust += " and a.h_isntype = '겸용서식발급'";
            }
            else if (cmbIssueType.SelectedIndex == 7) //대리발급
            {
                strSyncCust += " and a.h_isntype = '대리발급'";
            }
            else if (cmbIssueType.SelectedIndex == 8) //모바일발급
            {
                strSyncCust += " and a.h_isntype = '모바일발급'";
            }

            //청구/영수 where절 추가
            if (cmbRecvedType.SelectedIndex == 1) //청구
            {
                // Index 1 filters h_recved_yn = 0 and index 2 filters h_recved_yn = 1. The display
                // text comes from the code_dictionary join in GetSqlSelect.
                strSyncCust += " and a.h_recved_yn = 0";
            }
            else if (cmbRecvedType.SelectedIndex == 2) //영수
            {
                strSyncCust += " and a.h_recved_yn = 1";
            }

            //사업장 where절 추가
            strSyncCust += " and replace(a.h_comp_sn_add,'-','') = '" + GetOfficeNum(this.cmbOfficeNum.SelectedValue.ToString()) + "'";

            //찾아보기 where절 추가
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The free-text clause is added only when there is search text and at least one
                // search column is selected; it is wrapped in parentheses so its internal ORs stay
                // grouped.
                strSyncCust += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
            }

            // Substring(4) drops the leading " and" of the first fragment. For example, " and
            // a.h_writedate between 'x' and 'y'" becomes " WHERE a.h_writedate between 'x' and
            // 'y'". A new fragment with a prefix of any other length would break this.
            if (strSyncCust != string.Empty)
            {
                sSql += " WHERE" + strSyncCust.Substring(4);
            }

            // Rows sort by the chosen date column and then by business number.
            sSql += " ORDER BY " + DateType + ", a.h_comp_sn";

            if (searchLimitBox.IsChecked == true)
            {
                // The row limit is applied to the finished statement, after the ORDER BY.
                sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox.GetIntValue());
            }

            if (m_dtTable != null)
            {
                // The previous result table is disposed before it is replaced.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql, true);
            // h_appv_no becomes the key of the in-memory table. RefreshSheetRow later overwrites
            // rows of this table with fresh copies.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "h_appv_no" });
            this.dataGrid1.ItemsSource = m_dtTable;

            // Grouping is cleared on every query and set on h_comp_name_sn only when rows exist,
            // so an empty result is never grouped.
            dataGrid1.ClearGrouping();
            if (m_dtTable.Rows.Count > 0)
            {
                this.dataGrid1.Columns["h_comp_name_sn"].GroupIndex = 1;
                dataGrid1.ExpandAllGroups();
            }

            // 조회된 자료의 갯수가 0건일 경우 메시지 처리
            if (m_dtTable.Rows.Count == 0)
            {
                // A brief floating message reports an empty result; the grid is still rebound to
                // the empty table.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            Cursor = Cursors.Arrow;
        }

        //국세청홈텍스 DB에 쌓인 데이터 조회
        private string GetSqlSelect()
        {
            // Builds the SELECT and JOINs without a WHERE clause. Callers append their own WHERE,
            // ORDER BY or limit.
            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.*, b.name as h_recved_nm,";
            // linecolor is a three-character flag for h_taxno, h_cashno and h_accountbook_code, in
            // that order. Each is '1' when the value is neither NULL nor '0'. A row with a tax
            // link and an accounting link but no cash link gives "101"; the cancel routines reset
            // it to "000".
            sSql += " CONCAT(CASE IFNULL(h_taxno,'0') WHEN '0' THEN '0' ELSE '1' END,";
            sSql += " CASE IFNULL(h_cashno,'0') WHEN '0' THEN '0' ELSE '1' END,";
            sSql += " CASE IFNULL(h_accountbook_code,'0') WHEN '0' THEN '0' ELSE '1' END) AS linecolor,";
            // h_comp_name_sn is the group label: the company name from hc, then the business
            // number in brackets. For example, name "A" with number "123" gives "A [123]".
            sSql += " CONCAT(hc.h_comp_name,' [',a.h_comp_sn,']') AS h_comp_name_sn";
            if (m_bWeblinkYn)
            {
                // temp_ccode is the customer found by business number through h3, or -1 when there
                // is none.
                sSql += " ,IFNULL(c.code, '') AS ccode, IFNULL(c.code1, '') AS c_code1, IFNULL(c.code2, '') AS c_code2, ";
                sSql += " IFNULL(c.comp_name, '') AS c_comp_name, ";
                sSql += " IFNULL(cc1.name, '') AS cust_cate_name,";
                sSql += " IFNULL(cc2.name, '') AS cust_cate2_name,";
                sSql += " IFNULL(cc3.name, '') AS cust_cate3_name";

                sSql += " ,IFNULL(h3.ccode, -1) AS temp_ccode";
            }
            sSql += " FROM " + MainTable + " AS a ";
            // The inner join with code_dictionary category 11 provides h_recved_nm. A row whose
            // h_recved_yn has no dictionary entry is dropped from the result.
            sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.h_recved_yn = b.code AND b.cate_code = 11" + GMod.GetTransWhr("b") + ")";
            if (m_bWeblinkYn)
            {
                //거래처명 조인
                sSql += " LEFT JOIN (SELECT * FROM";
                // The name mapping: customers_h_sync entries whose customer belongs to the
                // selected office, matched to the invoice by company name.
                sSql += " (SELECT a.ccode, a.custname FROM";
                sSql += " customers_h_sync AS a";
                sSql += " INNER JOIN customers AS b ON a.ccode = b.code";
                sSql += " INNER JOIN offices AS o ON b.ocode = o.code";
                sSql += " WHERE";
                sSql += " o.code = " + int.Parse(cmbOfficeNum.SelectedValue.ToString());
                sSql += " ) AS a) AS h ON h.custname = a.h_comp_name";

                //거래처 정보 조인
                sSql += " LEFT JOIN customers AS c ON c.code = h.ccode";
                // The three category names for the mapped customer; each is blank when the
                // customer or category is missing.
                sSql += " LEFT JOIN customer_category AS cc1 ON c.cust_cate_code = cc1.code";//거래처분류1
                sSql += " LEFT JOIN customer_category2 AS cc2 ON c.cust_cate2_code = cc2.code";//거래처분류2
                sSql += " LEFT JOIN customer_category3 AS cc3 ON c.cust_cate3_code = cc3.code";//거래처분류3

                //사업자번호 매핑 거래처 조인추가
                sSql += " LEFT JOIN";
                // The business-number mapping: customers_h_sync2 entries for customers of the
                // selected office, matched on h_comp_sn.
                sSql += " (";
                sSql += " SELECT dd.ccode, dd.custname, dd.comp_sn, cc.ocode";
                sSql += " FROM customers AS cc";
                sSql += " INNER JOIN customers_h_sync2 AS dd ON dd.ccode = cc.code";
                sSql += " WHERE cc.ocode = " + cmbOfficeNum.SelectedValue.ToString();
                sSql += " ) AS h3 ON h3.comp_sn = a.h_comp_sn";
            }

            //사업장+사업자번호의 거래처이름을 통일(가장최근것으로)
            sSql += " INNER JOIN (";
            // h2 finds the latest write date for each business number and name pair. h1 keeps
            // header rows on that date, and the outer GROUP BY leaves one row per pair. The join
            // then matches each invoice to the pair with its own number and name, over the whole
            // header table regardless of the date filter.
            sSql += " SELECT h1.h_comp_sn, h2.h_comp_name AS h_comp_name";
            sSql += " FROM " + MainTable + " h1";
            sSql += " INNER JOIN (";
            sSql += " SELECT h_comp_sn, h_comp_name, MAX(h_writedate) AS max_date";           // 작성일자
            sSql += " FROM " + MainTable;
            sSql += " GROUP BY h_comp_sn, h_comp_name";           // 사업자번호 중복제거
            sSql += " ) h2 ON h1.h_comp_sn = h2.h_comp_sn AND h1.h_writedate = h2.max_date";
            sSql += " GROUP BY h1.h_comp_sn, h2.h_comp_name";     //사업자번호로 중복제거
            sSql += " ) AS hc ON a.h_comp_sn = hc.h_comp_sn  AND a.h_comp_name = hc.h_comp_name";

            // There is no WHERE yet, so RefreshSheetRow can append one directly.
            return sSql;
        }

        /// 조회버튼 클릭
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Raises the query button's Click event, so this path runs the same code as the
            // button.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// rowhandle로 테이블의 특정 row의 값을 가져온다.
        /// </summary>
        /// <param name="_rowHandle">row handle</param>
        /// <returns></returns>
        private string GetRowKey(int _rowHandle)
        {
            // DevExpress uses negative row handles for group rows and for no focused row; those
            // return null.
            if (_rowHandle < 0) return null;

            DataRowView v = dataGrid1.GetRow(_rowHandle) as DataRowView;

            return v.Row["h_appv_no"].ToString();
        }


        /// 그리드 더블깍 할때 발생
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only the left button acts. Double-clicking the tax-link or cash-link column in
            // purchase mode opens the linked document; every other case opens the invoice detail.
            if (e.ChangedButton != MouseButton.Left)
                return;

            // The column is identified by its Name as set in the XAML.
            if (dataGrid1.CurrentColumn.Name.ToString() == "col_h_taxno")
            {
                //매입 연동자료가 있으면 해당 매입전표로 이동
                if (m_BizMode == BizMode.BUY)
                {
                    MoveBuyManageUC();
                }
                else
                    ViewDetail();

            }
            else if (dataGrid1.CurrentColumn.Name.ToString() == "col_h_cashno")
            {
                if (m_BizMode == BizMode.BUY)
                {
                    MoveCashBookSaveUC();
                }
                else
                    ViewDetail();
            }
            else
            {
                ViewDetail();
            }
        }

        // 스프레드에서 키보드를 눌렀을 때
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }

        /// <summary>
        /// [홈텍스 가져오기] 더블클릭 -> 홈텍스세금계산서 매입,매출,현금창으로 이동
        /// </summary>
        private void MoveTaxUC()
        {
            MdiChildCommon mdiChildCommon = null;
            int iRow = dataGrid1.GetListIndexByRowHandle(dataview.FocusedRowHandle);

            DataRow rowFocused = this.m_dtTable.Rows[iRow];

            int iMidx = rowFocused["midx"] == DBNull.Value ? 0 : (int)rowFocused["midx"];
            //해당 midx가 없으면 미입력처리되어있는 홈텍스 테이블 or 세금계산서 midx가 없으면 미매핑처리되어있는 홈텍스 테이블, 있으면 세금계산서 매입,매출, 현금영수증 창으로 이동, 임의발행일경우 세금계산서 등록 창으로 이동
            int iImmdYn = int.Parse(rowFocused["immd_yn"].ToString());
            string sCode = rowFocused["code"].ToString();
            string sName = rowFocused["comp_name"].ToString();
            if (m_BizMode == BizMode.SALE)
            {
                if (iImmdYn == 0)
                {
                    //이미 열려있으면 변경
                    mdiChildCommon = MainWindow.theMainWindow.GetPanelByTagName("SaleTaxManageUC_");
                    if (mdiChildCommon != null)
                    {
                        if (iMidx != 0)
                        {
                            ((SaleTaxManageUC)mdiChildCommon).SetResult(iMidx, iMidx, true, false, true, sCode, sName, true);
                        }
                    }
                    else
                    {
                        mdiChildCommon = Activator.CreateInstance(Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
                        MainWindow.theMainWindow.MdiChildShow(mdiChildCommon);
                        if (iMidx != 0)
                        {
                            ((SaleTaxManageUC)mdiChildCommon).SetResult(iMidx, iMidx, true, false, true, sCode, sName, false);
                        }
                    }
                }
                else if (iImmdYn == 1)
                {
                    //이미 열려있으면 변경
                    mdiChildCommon = MainWindow.theMainWindow.GetPanelByTagName("SaleImmdTaxManageUC_SALE") as SaleSaveUC;
                    if (mdiChildCommon == null)
                    {
                        mdiChildCommon = new SaleImmdTaxManageUC(this.m_BizMode, iMidx);
                        MainWindow.theMainWindow.MdiChildShow(mdiChildCommon);
                    }
                    else
                    {
                        ((SaleImmdTaxManageUC)mdiChildCommon).RefreshDataTable(iMidx);
                    }
                }
            }
            else
            {
                if (iImmdYn == 0)
                {
                    //이미 열려있으면 변경
                    mdiChildCommon = MainWindow.theMainWindow.GetPanelByTagName("BuyTaxManageUC_");
                    if (mdiChildCommon != null)
                    {
                        if (iMidx != 0)
                        {
                            ((BuyTaxManageUC)mdiChildCommon).SetResult(iMidx, iMidx, true, sCode, sName, true);
                        }
                    }
                    else
                    {
                        mdiChildCommon = Activator.CreateInstance(Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
                        MainWindow.theMainWindow.MdiChildShow(mdiChildCommon);
                        if (iMidx != 0)
                        {
                            ((BuyTaxManageUC)mdiChildCommon).SetResult(iMidx, iMidx, true, sCode, sName, false);
                        }
                    }
                }
                else if (iImmdYn == 1)
                {
                    //이미 열려있으면 변경
                    mdiChildCommon = MainWindow.theMainWindow.GetPanelByTagName("SaleImmdTaxManageUC_BUY") as SaleSaveUC;
                    if (mdiChildCommon == null)
                    {
                        mdiChildCommon = new SaleImmdTaxManageUC(this.m_BizMode, iMidx);
                        MainWindow.theMainWindow.MdiChildShow(mdiChildCommon);
                    }
                    else
                    {
                        ((SaleImmdTaxManageUC)mdiChildCommon).RefreshDataTable(iMidx);
                    }
                }

            }
        }

        /// <summary>
        /// 국세청자료[카드승인내역수집] 이동-> 홈텍스세금계산서 매입,매출,현금창으로 이동
        /// </summary>
        private void Card_Charge()
        {
            string sSql = string.Empty;
            string[] item_list = { Properties.Resources.Str02218, Properties.Resources.Str00894, Properties.Resources.Str03233 };

            int iRow = dataGrid1.GetListIndexByRowHandle(dataview.FocusedRowHandle);

            DataRow rowFocused = this.m_dtTable.Rows[iRow];

            int iMidx = rowFocused["midx"] == DBNull.Value ? 0 : (int)rowFocused["midx"];
            int iCardYn = int.Parse(rowFocused["card_yn"].ToString());

            int? iresult = InputBox.ShowComboBox(this.Owner, Properties.Resources.Str06298, item_list, iCardYn);

            if (iresult == null)
                return;

            sSql = " update " + MainTable + " set";
            sSql = sSql + " card_yn  = " + iresult.ToString();
            sSql = sSql + " where ";
            sSql = sSql + " midx = " + iMidx;

            // update 실패
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06299, Properties.Resources.Str01055);
                return;
            }
            else
            {
                // 저장완료
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                //조회 버튼 클릭
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }


        //expander 확장상태 저장
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers save IsExpanded as "True" or "False", which Window_Loaded
            // reads back with bool.Parse.
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        //expander 축소상태 저장
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        /// 지점의 사업자번호만 가져오기
        private string GetOfficeNum(string _sOcode)
        {
            // Returns the office's registration number with hyphens removed. It returns an empty
            // string when the lookup fails or finds anything other than exactly one row.
            // btnQuery_Click compares it with the hyphen-free h_comp_sn_add, so an empty result
            // matches only invoices with an empty value there.
            string sSql = string.Empty;
            string sNum = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT replace(a.comp_sn,'-','') AS comp_sn FROM offices AS a WHERE a.code = " + _sOcode;

            dtTable = GVar.Db.GetDataTable(sSql);

            if (dtTable == null)
                return sNum;

            if (dtTable.Rows.Count == 1)
            {
                sNum = dtTable.Rows[0]["comp_sn"].ToString();
            }

            return sNum;
        }

        #endregion

        #region 조회조건 변경시
        // 일자구분 콤보박스 변경할때
        private void cmbDate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no removed item is the first one made during load. Skipping it
            // avoids saving the value again and running a query before the screen is ready.
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("일자구분", this.cmbDate.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        // 계산서분류 콤보박스 변경할때
        private void cmbTaxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("계산서분류", this.cmbTaxType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        // 계산서종류 콤보박스 변경할때
        private void cmbKindType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("계산서종류", this.cmbKindType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        // 발급유형 콤보박스 변경할때
        private void cmbIssueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("발급유형", this.cmbIssueType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        // 청구/영수 콤보박스 변경할때
        private void cmbRecvedType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("청구/영수", this.cmbRecvedType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        // 검색어 텍스트 박스 변경할때
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query and marks the key handled.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        // 찾아보기 설정버튼 클릭
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The find-setup window is shown as a dialog anchored to its button, centred
            // horizontally.
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }
        #endregion

        #region 보기상세 [그리드 더블클릭 -> 홈텍스세금계산서 내역보기로 이동]

        private void ViewDetail()
        {
            // Detail lines are fetched from HomeTax only when MainTable_Det has none for this
            // approval number. Collected lines are stored, so later double-clicks open the detail
            // window directly.
            string sSql = string.Empty;
            //상세페이지 호출시 상세 내역을 조회 후 상세내역 데이터가 없으면 server에 요청하여 호출하고 상세내역 테이블에 저장해주는 처리 필요. 수집 및 저장완료 후 호출
            string sAppVNo = GetRowKey(this.dataGrid1.View.FocusedRowHandle);

            // A null key means the focus is on a group row or on nothing.
            if (sAppVNo == null)
            {
                MessageBox.Show("자료를 먼저 선택하여 주십시오.");
                return;
            }
            sSql = "";
            // The approval number is passed through CnvSQLData before being placed inside quotes.
            sSql = string.Format(" h_appv_no = '{0}' ", GMod.CnvSQLData(sAppVNo));

            if (GVar.Db.GetRowCount(MainTable_Det, sSql) == 0)
            {
                CollectDetHomeTax();
            }

            // The popup receives the approval number, the mode and the selected office, and runs
            // modally, so the refresh below happens after it closes.
            HomeTaxDetailUC HomeTaxDetailPopup = new HomeTaxDetailUC(sAppVNo,this.m_BizMode);
            HomeTaxDetailPopup.m_Ocode = int.Parse(this.cmbOfficeNum.SelectedValue.ToString());
            HomeTaxDetailPopup.Owner = this.Owner;
            HomeTaxDetailPopup.ShowDialog();

            // Only purchase mode refreshes the row after the popup, re-reading it through the same
            // query the grid uses.
            if (m_BizMode == BizMode.BUY)
            {
                //홈텍스 가져오기에서 내역보기로 넘어와서 저장 했을 때 그리드의 해당 데이터를 갱신해주어야함.
                RefreshSheetRow(sAppVNo);
            }

        }

        //홈텍스 상세내역보기팝업창에서 저장 완료 후 그리드의 해당 데이터를 갱신
        private void RefreshSheetRow(string _code)
        {
            // Reuses the full grid query with a WHERE on one approval number, so the refreshed row
            // has the same columns, including linecolor and the mapping columns.
            string sSql = string.Format("{0} WHERE a.h_appv_no = '{1}'", GetSqlSelect(), GMod.CnvSQLData(_code));
            DataRow rowChanged = GVar.Db.GetDataRow(sSql);

            if (rowChanged == null)
                return;

            // If the invoice no longer matches the joins, GetDataRow yields null and the grid row
            // is left unchanged.
            GVar.Db.DataRowOverwrite(rowChanged, this.m_dtTable);
        }
        #endregion

        #region 매입연동 자료 클릭시 매입처리 화면로 이동
        private void MoveBuyManageUC()
        {
            // Finds the purchase slip whose lines carry this row's h_taxno and opens it. Nothing
            // happens when there is no focus, no link, or no matching slip.
            int iRow = dataGrid1.View.FocusedRowHandle;
            string sSql = string.Empty, sTaxSeq = string.Empty;

            //연동된 자료의 midx를 찾아서 해당 전표로 이동
            if (iRow < 0)
                return;

            // An unlinked invoice reads as an empty string here, because DBNull.ToString() is
            // empty.
            string val = ((dataGrid1.GetRow(iRow) as DataRowView)).Row["h_taxno"].ToString();

            if (val == "")
                return;
            sSql = "";
            // GROUP BY midx reduces the slip lines to slip keys; only the scalar result is used.
            sSql = "SELECT midx FROM buy_d AS a";
            sSql += " WHERE";
            sSql += " a.taxno = " + val;
            sSql += " GROUP BY midx";

            sTaxSeq = GVar.Db.ExecuteScalar(sSql);

            if (sTaxSeq == "")
                return;

            string theShopSaleTabName = string.Empty;
            // The PC setting "매출전표등록방식" picks between SaleSaveUC ("0") and SaleSaveUC2. In either
            // case an already open tab with the matching tag is refreshed to the slip instead of a
            // second one being opened.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                theShopSaleTabName = "SaleSaveUC_" + m_BizMode.ToString();
                SaleSaveUC win = null;
                win = MainWindow.theMainWindow.GetPanelByTagName(theShopSaleTabName) as SaleSaveUC;
                if (win == null)
                {
                    win = new SaleSaveUC(m_BizMode, int.Parse(sTaxSeq));
                    MainWindow.theMainWindow.MdiChildShow(win, false, true);
                }
                else
                    win.RefreshDataTable(int.Parse(sTaxSeq));
            }
            else
            {
                theShopSaleTabName = "SaleSaveUC2_" + m_BizMode.ToString();
                SaleSaveUC2 win = null;
                win = MainWindow.theMainWindow.GetPanelByTagName(theShopSaleTabName) as SaleSaveUC2;
                if (win == null)
                {
                    win = new SaleSaveUC2(m_BizMode, int.Parse(sTaxSeq));
                    MainWindow.theMainWindow.MdiChildShow(win, false, true);
                }
                else
                    win.RefreshDataTable(int.Parse(sTaxSeq));
            }
        }
        #endregion

        #region 국세청홈텍스 상세자료수집(매입,매출)
        /// <summary>
        /// 국세청홈텍스 상세자료수집(매입,매출)
        /// </summary>
        private void CollectDetHomeTax()
        {
            //Session체크
            string sMsg = string.Empty;
            // Requires a live HomeTax session. On a failed session check the wait dialog is closed
            // and nothing is collected. ViewDetail then still opens the detail window, which may
            // show no lines.
            string rtnVal = string.Empty;

            MjWpfForms.WaitDialog dlg = new WaitDialog(Application.Current.MainWindow, "국세청 홈텍스 로그인 세션확인중....");
            if (GetCrnRequest.HomeTaxSessionCheck(out sMsg) == false)
            {
                dlg.Close();
                System.Windows.MessageBox.Show(sMsg + "\n\n상세자료가 수집되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }
            dlg.Close();

            // Uses the focused grid row. ViewDetail only gets here after GetRowKey returned a key,
            // so the handle is not negative.
            DataRow rowFocused = this.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];

            //홈텍스 수집을 위한 전송용 데이터 작성 (승인번호로 상세정보 가져옴)
            DataTable dtTmpData = new DataTable()
            {
                Columns =
                {
                    new DataColumn("appvno", typeof(string)),
                    new DataColumn("taxtype", typeof(string)),
                    new DataColumn("biztype", typeof(string))
                }
            };

            // The request is a one-row table carrying the approval number, the tax type, and "01"
            // for sales or "02" for purchases.
            DataRow dtRow = dtTmpData.NewRow();
            dtRow["appvno"] = rowFocused["h_appv_no"].ToString();
            dtRow["taxtype"] = rowFocused["h_tax_type"].ToString();

            if (m_BizMode == BizMode.SALE)
            {
                dtRow["biztype"] = "01";       //01 매출 02 매입
            }
            else
            {
                dtRow["biztype"] = "02";       //01 매출 02 매입
            }

            dtTmpData.Rows.Add(dtRow);

            sMsg = string.Empty;

            //홈텍스 수집(상세)

            this.Cursor = Cursors.Wait;

            // The cursor and wait dialog stay up only around the network call.
            dlg = new WaitDialog(Application.Current.MainWindow, "해당 승인번호 상세자료 가져오기중....");
            //승인번호 사업자 번호 사용
            rtnVal = GetCrnRequest.EtaxCollectDet(dtTmpData.Rows[0], out sMsg);

            dlg.Close();
            this.Cursor = Cursors.Arrow;


            //db에 저장 및 롤백
            if (rtnVal != "")
            {
                // A non-empty result is parsed and stored as detail lines under the same approval
                // number. An empty result means failure, with sMsg holding the reason.
                GetCrnRequest.InsertHomeTax_D(GetCrnRequest.EtaxCollectDetParsing(rtnVal), this.m_BizMode, rowFocused["h_appv_no"].ToString());
            }
            else
            {
                System.Windows.MessageBox.Show(sMsg + "\n\n상세자료가 수집되지 않았습니다.", Properties.Resources.Str01055);
            }

            //모든 저장상황 종료 후 임시로컬XML파일 삭제
            if (rtnVal != "")
            {
                // DelLocalXml receives the same returned value only after the insert has finished.
                GetCrnRequest.DelLocalXml(rtnVal);
            }


        }
        #endregion


        /// 임의 경비 처리된 매입자료를 클릭했을 때 매입연동된 현금영수증이 있는 경우 현금영수증 화면으로 이동
        private void MoveCashBookSaveUC()
        {
            // Opens the cash-book entry whose key is stored in h_cashno, reusing an open
            // CashBookSaveUC tab when there is one.
            string sSql = string.Empty, sCashSeq = string.Empty;

            //연동된 자료의 midx를 찾아서 해당 전표로 이동
            int iRow = dataGrid1.View.FocusedRowHandle;
            if (iRow < 0)
                return;

            // An empty value means no cash link, and nothing is opened.
            string val = ((dataGrid1.GetRow(iRow) as DataRowView)).Row["h_cashno"].ToString();

            if (val == "")
                return;

            CashBookSaveUC win = null;
            win = MainWindow.theMainWindow.GetPanelByTagName("CashBookSaveUC_") as CashBookSaveUC;
            if (win == null)
            {
                win = new CashBookSaveUC(int.Parse(val));
                MainWindow.theMainWindow.MdiChildShow(win, false, true);
            }
            else
                win.RefreshSheet(int.Parse(val));
        }

        #region 매입연동
        /// <summary>
        /// Clears errors from any earlier batch, counts the eligible rows, asks for confirmation,
        /// then processes them.
        /// </summary>
        private void btnBuySync_Click(object sender, RoutedEventArgs e)
        {
            double dTotalCount = 0;

            //초기화
            m_dtTable_Err.Clear();
            if (BuySyncValid(out dTotalCount) == false)
                return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료에 한해 매입연동처리를 하시겠습니까?\n\n매입전표 및 매입세금계산서가 생성됩니다.", "확인",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            this.BuySyncMain(dTotalCount);
            this.Focus();
        }

        /// <summary>
        /// A row is eligible only when h_taxno, h_cashno and h_accountbook_code are all empty (NULL
        /// reads as ""). The count becomes the progress maximum and the expected success count.
        /// </summary>
        private bool BuySyncValid(out double _dMaxCnt)
        {
            _dMaxCnt = 0;
            double dCount = 0;
            //선택한 자료 확인
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("먼저 매입연동할 자료를 선택하여 주십시오.");
                return false;
            }

            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                if (item.Row["h_taxno"].ToString() == ""
                    && item.Row["h_cashno"].ToString() == ""
                    && item.Row["h_accountbook_code"].ToString() == "")
                    dCount++;
            }

            if (dCount == 0)
            {
                MsgBox.ShowInformation("선택한 자료 중 매입연동이 되지 않는 자료가 없습니다.");
                return false;
            }
            _dMaxCnt = dCount;

            return true;
        }

        /// <summary>
        /// Uses the same eligibility test as BuySyncValid, so the progress steps match _dMaxCnt.
        /// ExportToTax may show customer and product dialogs while the progress dialog is open.
        /// </summary>
        private void BuySyncMain(double _dMaxCnt)
        {
            double dCount = 0;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "매입연동처리중...", _dMaxCnt);

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;

                if (dr["h_taxno"].ToString() == ""
                    && dr["h_cashno"].ToString() == ""
                    && dr["h_accountbook_code"].ToString() == "")
                {
                    dlg.Increase();
                    // Every eligible row uses the warehouse currently selected in cmbSname.
                    if (ExportToTax(dr, int.Parse(this.cmbSname.SelectedValue.ToString())) == true)
                        dCount++;
                }
            }

            dlg.Close();

            // A partial result opens the error list with a summary. For example, 5 eligible rows
            // with 3 successes show "※ 처리대상 5건 중 3건 성공"; full success shows a plain message.
            if (_dMaxCnt != dCount)
            {
                this.ShowErrDataTable("※ 처리대상 " + _dMaxCnt + "건 중 " + dCount + "건 성공");
            }
            else
                MsgBox.ShowInformation("완료되었습니다.");
        }

        ///선택된 국세청매입내역을 전자세금계산서(매입)에 자동처리
        private bool ExportToTax(DataRow _nRow, int _iScode)
        {
            // Turns one HomeTax purchase invoice into a purchase slip and a purchase tax invoice.
            // The steps run in order: load the header and lines, map the customer, map the
            // products, check the customer, save the slip, save the tax invoice, then mark the
            // grid row. Each failure records a message against the approval number and returns
            // false.
            bool bReturn = false;
            DataTable dtTable = null;
            DataTable dtTable2 = null;
            string sSql = string.Empty;
            string sAppvNo = _nRow["h_appv_no"].ToString();

            //매입한 자료와 해당 자료의 상세내역을 가져옴
            sSql = "";
            // A quantity of 0 is treated as 1, and price_cal is the VAT-inclusive unit price. For
            // example, sup_amt 10000, vat 1000 and qty 0 give qty 1, price_cal 11000 and total
            // 11000.
            sSql = "SELECT";
            sSql += " a.h_appv_no, a.h_tax_type, a.h_writedate, a.h_issuedate, a.h_transdate,";
            sSql += " a.h_comp_name, a.h_ceo_name, a.h_comp_sn, a.h_sub_comp_sn, a.h_addr,";
            sSql += " a.h_email, a.h_biz_status, a.h_biz_item, a.h_kind, a.h_recved_yn,";
            sSql += " a.h_remarks, a.h_changereason,";
            sSql += " b.seq, b.dealdate, b.pname, IF(b.qty = 0, 1, b.qty) AS qty, b.price, b.sup_amt, b.vat, b.remarks AS remarks_det, ";
            sSql += " IFNULL(c.ccode,-1) AS ccode, IFNULL(p.pcode,-1) AS pcode, ";
            sSql += " ((b.sup_amt + b.vat) / IF(b.qty = 0, 1, b.qty)) as price_cal,";
            sSql += " (b.sup_amt + b.vat) as total, a.h_sup_amt, a.h_vat, a.h_tot_amt";
            sSql += " , c.comp_sn, d.ccode AS temp_ccode";
            sSql += " FROM (((buy_h_tax_m AS a";
            sSql += " INNER JOIN buy_h_tax_d AS b ON a.h_appv_no = b.h_appv_no)";

            //미동기화된거래처 조회하여 홈텍스 자료와 자동 동기화
            sSql += " LEFT JOIN";
            // ccode comes from name mappings in customers_h_sync for this office that have no
            // customers_h_sync2 entry, matched on company name only. It is -1 when nothing
            // matches.
            sSql += " (";
            sSql += " SELECT a.ccode, a.custname, b.comp_sn";
            sSql += " FROM customers_h_sync AS a";
            sSql += " INNER JOIN customers AS b ON a.ccode = b.code";
            sSql += " AND b.ocode = " + cmbOfficeNum.SelectedValue.ToString();
            sSql += " LEFT JOIN customers_h_sync2 AS c ON a.ccode = c.ccode WHERE c.midx IS NULL";
            sSql += " ) AS c ON a.h_comp_name = c.custname)";

            //홈택스자료를 사업자번호로 거래처 동기화처리
            sSql += " LEFT JOIN";
            // temp_ccode is the customer mapped by business number for this office, or NULL when
            // there is none.
            sSql += " (";
            sSql += " SELECT dd.ccode, dd.custname, dd.comp_sn, cc.ocode";
            sSql += " FROM customers AS cc";
            sSql += " INNER JOIN customers_h_sync2 AS dd ON dd.ccode = cc.code";
            sSql += " WHERE cc.ocode = " + cmbOfficeNum.SelectedValue.ToString();
            sSql += " ) AS d ON d.comp_sn = a.h_comp_sn";

            // pcode is the product mapped by exact product name, or -1 when unmapped.
            sSql += " LEFT JOIN product_h_sync AS p ON b.pname = p.pname)";

            sSql += " WHERE";
            // The NULL checks re-test the link state in the database. An invoice linked since the
            // grid was loaded returns no rows and is reported as already processed.
            sSql += " a.h_appv_no = '" + GMod.CnvSQLData(sAppvNo) + "'";
            sSql += " and a.h_taxno is null";
            sSql += " and a.h_cashno is null";
            sSql += " and a.h_accountbook_code is null";
            sSql += " ORDER BY b.seq";

            dtTable = GVar.Db.GetDataTable(sSql);

            // 에러
            if (dtTable == null)
            {
                // A missing result and an empty result get the same message, which also covers
                // invoices whose detail lines were never collected.
                SetErrDataTable(sAppvNo, "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다. 상세내역이 없는경우 상세내역창을 확인하세요.");
                return bReturn;
            }
            // 항목 없음
            if (dtTable.Rows.Count == 0)
            {
                SetErrDataTable(sAppvNo, "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다. 상세내역이 없는경우 상세내역창을 확인하세요.");
                return bReturn;
            }

            // Customer mapping runs before product mapping, and either can stop the invoice.
            // Mappings saved for earlier lines stay stored when a later step returns false.
            if (HomeTaxCust_Sync(dtTable, sAppvNo) == false)
            {
                return bReturn;
            }

            if (HomeTaxProd_Sync(dtTable, sAppvNo) == false)
            {
                return bReturn;
            }

            // A business-number mapping overrides the name mapping, but only on the first row.
            // Only Rows[0]["ccode"] is read afterwards, by the master insert and the tax-invoice
            // insert.
            if (dtTable.Rows[0]["temp_ccode"] != DBNull.Value)
            {
                dtTable.Rows[0]["ccode"] = dtTable.Rows[0]["temp_ccode"].ToString();
            }

            sSql = "";
            // vattype is needed by ExportToBuyDetail to decide zero-rating. A customer code with
            // no customers row stops here.
            sSql = "SELECT a.code, a.code1, a.comp_name, a.vattype FROM customers AS a";
            sSql += " WHERE";
            sSql += " a.code = " + dtTable.Rows[0]["ccode"].ToString();

            dtTable2 = GVar.Db.GetDataTable(sSql);

            // 에러
            if (dtTable2 == null)
            {
                SetErrDataTable(sAppvNo, "매핑된 거래처의 기본정보를 가져오지 못했습니다.");
                return bReturn;
            }
            // 항목 없음
            if (dtTable2.Rows.Count <= 0)
            {
                SetErrDataTable(sAppvNo, "매핑된 거래처의 기본정보를 가져오지 못했습니다.");
                return bReturn;
            }

            //매입자료저장(m,d)
            int iReKey = this.HomeTaxSaveBuy(dtTable, dtTable2.Rows[0], _iScode, sAppvNo);
            // -1 means the slip was not saved, and the error was already recorded by
            // HomeTaxSaveBuy.
            if (iReKey == -1)
                return bReturn;

            //매입세금계산서저장(m,d)
            int iTaxKey = this.HomeTaxSaveBuyTax(dtTable, iReKey, sAppvNo);
            // The tax invoice is saved with the slip key so its lines can be linked back to the
            // slip.
            if (iTaxKey == -1)
                return bReturn;

            //성공여부 체크
            _nRow["h_taxno"] = iTaxKey;
            // AcceptChanges keeps the new h_taxno from leaving the grid row marked as modified.
            _nRow.AcceptChanges();

            bReturn = true;

            return bReturn;
        }

        /// <summary>
        /// 홈텍스자료 미매핑 키로 거래처 매핑
        /// </summary>
        private bool HomeTaxCust_Sync(DataTable _dtTable, string _sAppvNo)
        {
            // All rows share the header columns, so only the first row is inspected. If the name
            // mapping is missing but a business-number mapping exists, it returns true and the
            // caller uses temp_ccode. If both are missing, the user may pick or add a customer,
            // which is saved as a new mapping and copied to every row. If a name mapping exists
            // but no number mapping, InsertHotaxCustMapping is called with the mapped customer,
            // and its result is ignored.
            bool bReturn = true;
            string sMsgTitle = string.Empty;
            int iAcnt = -1;

            //거래처연동처리 없으면 선택하거나 신규 등록하여 수집할수 있도록 Return false후 수집창 닫기
            if (_dtTable.Rows[0]["ccode"].ToString() == "-1")
            {
                // DBNull reads as "", so any non-empty temp_ccode means the business-number join
                // matched.
                if (_dtTable.Rows[0]["temp_ccode"].ToString() != "")
                    return bReturn;

                // Answering No records the invoice as unmapped and stops it.
                if (MsgBox.ShowYesNo("거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "]는(은) 매핑된 거래처가 없습니다.\n\n매핑된 거래처가 없는경우에는 자료처리가 되지 않습니다.\n\n거래처를 신규로 등록 하거나 거래처를 선택하시겠습니까?", Properties.Resources.Str00100, true) == MessageBoxResult.No)
                {
                    this.SetErrDataTable(_sAppvNo, "거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "]는(은) 매핑된 거래처가 없습니다.");
                    return false;
                }
                else
                {
                    iAcnt = -1;
                    // The customer finder is limited to the selected office and purchase mode, and
                    // allows adding a new customer.
                    CustomersFindWindow.Params @params = new CustomersFindWindow.Params("");
                    @params.Ocode = int.Parse(this.cmbOfficeNum.SelectedValue.ToString());
                    @params.BizMode = BizMode.BUY;
                    @params.IsAllowAddNew = true;

                    DataRow rowResult = TableBase.ShowFindWindow(new CustomersTable.DataFind(), @params, Window.GetWindow(this));
                    if (rowResult != null)
                    {
                        iAcnt = int.Parse(rowResult["code"].ToString());
                    }

                    if (iAcnt == -1)
                    {
                        this.SetErrDataTable(_sAppvNo, "거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "]는(은) 매핑된 거래처가 없습니다.");
                        return false;
                    }
                    else
                    {
                        //홈텍스 연동정보 레퍼런스 테이블에 저장
                        bool bRtn = GetCrnRequest.InsertHotaxCustMapping(iAcnt, _dtTable.Rows[0]["h_comp_name"].ToString(), _dtTable.Rows[0]["h_comp_sn"].ToString());

                        // 홈텍스 연동정보 레퍼런스 테이블에 저장 실패시
                        if (bRtn == false)
                        {
                            // A failed mapping insert stops the invoice even though a customer was
                            // chosen.
                            this.SetErrDataTable(_sAppvNo, "거래처명 : [" + _dtTable.Rows[0]["h_comp_name"].ToString() + "] 매핑시 오류가 발생하였습니다.");
                            return false;
                        }
                    }

                    // Every row gets the chosen code, although callers read only the first row.
                    for (int i = 0; i < _dtTable.Rows.Count; i++)
                    {
                        _dtTable.Rows[i]["ccode"] = iAcnt;
                    }
                    _dtTable.AcceptChanges();
                }
            }
            else
            {
                //temp매핑여부 체크해서 없으면 저장
                if (_dtTable.Rows[0]["temp_ccode"].ToString() == "")
                    GetCrnRequest.InsertHotaxCustMapping(int.Parse(_dtTable.Rows[0]["ccode"].ToString()), _dtTable.Rows[0]["h_comp_name"].ToString(), _dtTable.Rows[0]["h_comp_sn"].ToString());
            }

            return bReturn;
        }

        /// <summary>
        /// 홈텍스자료의 연동되지않은 상품목록 가져오기, 연동화면 호출
        /// </summary>
        private bool HomeTaxProd_Sync(DataTable _dtTable, string _sAppvNo)
        {
            // Checks each line's product mapping in order. When the option "국세청홈텍스자료조회(매입)_임의상품처리"
            // is "True", every line is forced to product code 1 and no dialogs appear. Otherwise
            // each unmapped line prompts the user to pick or add a product, or to fall back to
            // code 1; the result is saved with InsertHotaxProdMapping. Any refusal or failed save
            // returns false.
            bool bReturn = true;
            string sMsgTitle = string.Empty;
            int iAcnt = -1;
            DataRow rowResult = null;

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];

                //홈텍스 상품명을 임의상품으로 처리하는 옵션
                //홈텍스 자료를 우선 무조건 임의상품(1)으로 매칭. 필요시 선택or신규등록 후 매칭 수정가능
                if (m_cfgForm.GetValue("국세청홈텍스자료조회(매입)_임의상품처리", "False") == "True")
                {
                    // The option is read from m_cfgForm, the same object passed to
                    // HomeTaxReportOptionWindow, and is compared with the exact text "True".
                    dr["pcode"] = 1;
                }

                //홈텍스 자료중 연동되지 않은 상품목록 가져오기, 연동화면 호출
                if (dr["pcode"].ToString() == "-1")
                {
                    // Answering No leaves the line unmapped and stops the whole invoice.
                    if (MsgBox.ShowYesNo("상품명 : [" + dr["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다.\n\n매핑된 상품이 없는경우에는 자료처리가 되지 않습니다.\n\n상품을 신규로 등록 하거나 상품을 선택하시겠습니까?\n\n※ 선택한 상품이 없을경우 임의상품으로 등록가능합니다.", Properties.Resources.Str00100, true) == MessageBoxResult.No)
                    {
                        this.SetErrDataTable(_sAppvNo, "상품명 : [" + dr["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다.");
                        return false;
                    }
                    else
                    {
                        iAcnt = -1;
                        rowResult = null;

                        //설정 팝업창에서 관련 컨피그 파일 불러오기.
                        if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
                        {
                            // Two PC settings pick the finder: "코파스상품검색창호출" true uses
                            // ProductDalvazoFindWindow; otherwise "상품검색창약식호출" false uses
                            // ProductFindWindow and true uses ProductInformalFindWindow. All three
                            // are single-select, allow adding a product, and are limited to the
                            // selected office.
                            ProductDalvazoFindWindow.Params @params = new ProductDalvazoFindWindow.Params(dr["pname"].ToString());
                            @params.IsAllowMultiSelect = false;
                            @params.IsAllowProdAddNew = true;
                            @params.Ocode = int.Parse(this.cmbOfficeNum.SelectedValue.ToString());

                            rowResult = TableBase.ShowFindWindow(new ProductTable.DataFind(), @params, Window.GetWindow(this));
                        }
                        else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                        {
                            ProductFindWindow.Params @params = new ProductFindWindow.Params(dr["pname"].ToString());
                            @params.IsAllowMultiSelect = false;
                            @params.IsAllowProdAddNew = true;
                            @params.Ocode = int.Parse(this.cmbOfficeNum.SelectedValue.ToString());

                            rowResult = TableBase.ShowFindWindow(new ProductTable.DataFind(), @params, Window.GetWindow(this));
                        }
                        else
                        {
                            ProductInformalFindWindow.Params @params = new ProductInformalFindWindow.Params(dr["pname"].ToString());
                            @params.IsAllowMultiSelect = false;
                            @params.IsAllowProdAddNew = true;
                            @params.Ocode = int.Parse(this.cmbOfficeNum.SelectedValue.ToString());

                            rowResult = TableBase.ShowFindWindow(new ProductTable.DataFind(), @params, Window.GetWindow(this));
                        }

                        // A closed finder leaves iAcnt at -1.
                        if (rowResult != null)
                        {
                            iAcnt = int.Parse(rowResult["code"].ToString());
                        }

                        if (iAcnt == -1)
                        {
                            // With no product picked, the user may still accept product code 1. In
                            // ExportToBuyDetail that code keeps the HomeTax product name and
                            // derives the tax type from the line's VAT.
                            if (MsgBox.ShowYesNo("상품명 : [" + dr["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다.\n\n임의상품으로 등록하시겠습니까?", Properties.Resources.Str00100, true) == MessageBoxResult.No)
                            {
                                this.SetErrDataTable(_sAppvNo, "상품명 : [" + dr["pname"].ToString() + "]는(은) 매핑된 상품이 없습니다.");
                                return false;
                            }
                            else
                            {
                                //임의상품으로 등록
                                iAcnt = 1;
                            }
                        }

                        //홈텍스 연동정보 레퍼런스 테이블에 저장
                        bool bRtn = GetCrnRequest.InsertHotaxProdMapping(iAcnt, dr["pname"].ToString());

                        // 홈텍스 연동정보 레퍼런스 테이블에 저장 실패시
                        if (bRtn == false)
                        {
                            // The mapping is saved before the row is updated, so a failed save
                            // leaves pcode at -1.
                            this.SetErrDataTable(_sAppvNo, "상품명 : [" + dr["pname"].ToString() + "] 매핑시 오류가 발생하였습니다.");
                            return false;
                        }
                        // Only this line is updated; later lines with the same product name still
                        // carry the pcode loaded by the query.
                        dr["pcode"] = iAcnt;
                        dr.AcceptChanges();
                    }
                }
            }

            return bReturn;
        }

        /// <summary>
        /// 홈텍스 자료 계산서자료 연동 매입전표에 저장 m,d
        /// </summary>
        private int HomeTaxSaveBuy(DataTable _dtTable, DataRow _nCustRow, int _iScode, string _sAppvNo)
        {
            // Inserts the purchase slip master from the first row, then one slip line per HomeTax
            // line. It returns the slip key, or -1 on the first failure.
            int iScode = _iScode;

            int iKey = -1;
            DataRow dtRow = null;

            TableBase dbMst = new SaleMstTable(GVar.Db, BizMode.BUY);
            DataTable dtTable = GVar.Db.GetEmptyDataTable(dbMst.TableName);

            //디비테이블에 한줄 추가
            dtRow = dbMst.GetNewRow(dtTable);

            // Master fields come only from the first row: write date, ccode and the office.
            iKey = this.ExportToBuyMaster(dbMst, dtRow, _dtTable.Rows[0], _sAppvNo);

            if (iKey == -1)
            {
                this.SetErrDataTable(_sAppvNo, "매입자료(MAST) 생성시 오류가 발생하였습니다.");
                return iKey;
            }

            TableBase dbDtl = null;
            DataTable dtTable2 = null;

            //매입 상세 데이터 테이블 객체 생성
            dbDtl = new SaleDetTable(GVar.Db, BizMode.BUY);
            // Slip lines are numbered from 1 in the order of b.seq given by the query.
            dtTable2 = GVar.Db.GetEmptyDataTable(dbDtl.TableName);

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                //디비테이블에 한줄 추가
                DataRow dtRowDtl = dbDtl.GetNewRow(dtTable2);

                // Every line receives the customer row and the warehouse so it can set its tax
                // type and storage.
                if (this.ExportToBuyDetail(i + 1, _dtTable.Rows[i], dtRowDtl, dtRow, dbDtl, _nCustRow, iScode, _sAppvNo) == false)
                {
                    this.SetErrDataTable(_sAppvNo, "매입자료(DET) 생성시 오류가 발생하였습니다.");
                    return -1;
                }
            }

            return iKey;
        }

        /// <summary>
        /// [매입전표Mst] 저장
        /// </summary>
        /// <returns>midx 반환</returns>
        private int ExportToBuyMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtRowMain, string _sAppvNo)
        {
            //디비테이블에 한줄 추가
            _dtRowMst["dealdate"] = _dtRowMain["h_writedate"];
            // The slip date is the invoice write date, and the fixed remark marks the slip as
            // created from HomeTax data.
            _dtRowMst["ccode"] = _dtRowMain["ccode"];
            _dtRowMst["ocode"] = int.Parse(this.cmbOfficeNum.SelectedValue.ToString());
            _dtRowMst["input_type"] = DataInputPath.BASIC;
            _dtRowMst["remarks"] = "국세청홈텍스자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // A validation failure is recorded only when the table supplies a message; otherwise
            // the invoice fails with no entry in the error list.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_sAppvNo, _dbMst.LastInvalidErrMessage);
                }
                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst) == false)
                return -1;

            // midx is read back from the same row after InsertRow and becomes the slip key.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// [매입전표Det] 저장
        /// </summary>
        private bool ExportToBuyDetail(
            int _BuySeq,
            DataRow _dtRowSourceDet,
            DataRow _dtRowBuyDet,
            DataRow _dtRowBuyMst,
            TableBase _dbBuyDet, DataRow _dtRowCust, int _scode, string _sAppvNo)
        {
            // The product query joins product_d for the selected office, so a mapped product
            // without a product_d row for that office fails here.
            string sSql = string.Empty;

            string pcode = string.Empty;
            string pname = string.Empty;
            string norm = string.Empty;
            DataTable dtTable_prod = null;

            //공급가액 +세액 / 수량(공급가액 + 세액) 에 대한 단가로 지정

            //로컬 상품정보 가져오기
            sSql = "";
            sSql = "SELECT a.code, a.name, a.norm, a.tax_yn, b.buyprice";
            sSql += " FROM (product_m AS a";
            sSql += " INNER JOIN product_d AS b ON (a.code = b.pcode";
            sSql += " AND b.ocode = " + int.Parse(this.cmbOfficeNum.SelectedValue.ToString()) + "))";
            sSql += " WHERE";
            sSql += " a.code = " + _dtRowSourceDet["pcode"].ToString();

            dtTable_prod = GVar.Db.GetDataTable(sSql);

            // 에러
            if (dtTable_prod == null)
            {
                this.SetErrDataTable(_sAppvNo, "매핑된 상품정보를 가져오지 못햇습니다.");
                return false;
            }
            // 항목 없음
            if (dtTable_prod.Rows.Count <= 0)
            {
                this.SetErrDataTable(_sAppvNo, "매핑된 상품정보를 가져오지 못햇습니다.");
                return false;
            }

            //거래처 면세여부
            sbyte nCustTax = System.Convert.ToSByte(_dtRowCust["vattype"]);
            // Starts from tax-exempt. Only the product-code-1 branch can keep that default, when
            // the line's VAT is 0.
            TaxType insertDetType = TaxType.FREE_TAX;

            // Product code 1 keeps the HomeTax product name with no specification, and is taxable
            // only when the line's VAT is non-zero.
            if (dtTable_prod.Rows[0]["code"].ToString() == "1")
            {
                pcode = "1";
                pname = _dtRowSourceDet["pname"].ToString();
                norm = string.Empty;

                if (double.Parse(_dtRowSourceDet["vat"].ToString()) != 0)
                {
                    insertDetType = TaxType.NORMAL_TAX;
                }
            }
            else
            {
                // A real product uses its own name and specification, and its tax_yn value is cast
                // directly to TaxType.
                pcode = dtTable_prod.Rows[0]["code"].ToString();
                pname = dtTable_prod.Rows[0]["name"].ToString();
                norm = dtTable_prod.Rows[0]["norm"].ToString();
                insertDetType = (TaxType)System.Convert.ToSByte(dtTable_prod.Rows[0]["tax_yn"]);
            }

            //상품 면세여부
            TaxType prodTax;

            int scode = _scode;

            // A customer vattype of 3 turns a taxable line into zero-rated; other tax types pass
            // through. For example, vattype 3 with a NORMAL_TAX product gives ZERO_TAX.
            if (nCustTax == 3)
            {
                if (insertDetType == TaxType.NORMAL_TAX)
                {
                    prodTax = TaxType.ZERO_TAX;
                }
                else
                {
                    prodTax = insertDetType;
                }
            }
            else
            {
                prodTax = insertDetType;
            }

            _dtRowBuyDet["midx"] = _dtRowBuyMst["midx"];
            _dtRowBuyDet["seq"] = _BuySeq;
            _dtRowBuyDet["pcode"] = pcode;
            _dtRowBuyDet["pname"] = pname;
            _dtRowBuyDet["pnorm"] = norm;
            // The unit price is the VAT-inclusive price_cal, and tot_amt is sup_amt plus vat.
            _dtRowBuyDet["price"] = _dtRowSourceDet["price_cal"];
            _dtRowBuyDet["remarks"] = _dtRowSourceDet["remarks_det"];
            _dtRowBuyDet["tax_type"] = prodTax;
            _dtRowBuyDet["qty"] = _dtRowSourceDet["qty"];
            _dtRowBuyDet["sup_amt"] = _dtRowSourceDet["sup_amt"];
            _dtRowBuyDet["vat"] = _dtRowSourceDet["vat"];
            _dtRowBuyDet["dc"] = 0;
            _dtRowBuyDet["tot_amt"] = _dtRowSourceDet["total"];
            _dtRowBuyDet["box_qty"] = 0;
            _dtRowBuyDet["bowl_qty"] = 0;
            // The whole quantity goes to the piece count, with the box and bowl counts set to 0.
            _dtRowBuyDet["pce_qty"] = _dtRowSourceDet["qty"];
            _dtRowBuyDet["scode"] = scode;
            _dtRowBuyDet["charge_code"] = GVar.LoginUser.UserCode;

            _dtRowBuyDet["input_type"] = DataInputPath.BASIC;
            _dtRowBuyDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowBuyDet["data_updater"] = GVar.LoginUser.UserCode;

            if (_dbBuyDet.IsValidInput(SaveMode.ADDNEW, _dtRowBuyDet) == false)
            {
                if (_dbBuyDet.LastInvalidErrMessage != string.Empty)
                {
                    this.SetErrDataTable(_sAppvNo, _dbBuyDet.LastInvalidErrMessage);
                }
                return false;
            }

            // The line is inserted together with the master row.
            if (_dbBuyDet.InsertRow(_dtRowBuyDet, _dtRowBuyMst, true, false) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 매입세금계산서 Tax 테이블 저장 [tax_m], [tax_d]
        /// </summary>
        /// <returns>전표번호</returns>
        private int HomeTaxSaveBuyTax(DataTable _dtTable, int _iBuyKey, string _sAppvNo)
        {
            // Inserts the purchase tax-invoice header (immd_yn 0) and its lines. It then stamps
            // the slip lines with the new key, stamps the HomeTax header with h_taxno, and
            // optionally creates the accounting entry. It returns the tax-invoice key, or -1 when
            // the header or a line insert fails.
            string sSql = string.Empty;

            int iKey = -1;

            string sChk;

            SaleTaxTable dbMst = new SaleTaxTable(GVar.Db);

            //마스터테이블 저장
            if (_dtTable.Rows[0]["h_tax_type"].ToString() == "0")
            {
                // 영수(계산서면세)
                sChk = "0";
            }
            else if (double.Parse(_dtTable.Rows[0]["h_vat"].ToString()) == 0)
            {
                // tax_type comes from the invoice: h_tax_type 0 gives 0. Otherwise a header h_vat
                // of 0 gives 2, and anything else gives 1. For example, h_tax_type 1 with h_vat 0
                // gives 2.
                sChk = "2";	//영세
            }
            else
            {
                // 전자세금계산서 과세
                sChk = "1";
            }

            // The header takes its office, customer, write date, remark, billing flag and approval
            // number from the first row. Text values pass through CnvSQLData before quoting.
            sSql = $@"
INSERT INTO buy_tax_m (
   ocode, -- 점포
   immd_yn, -- 즉시발행여부
   tax_type, -- 계산서분류 0.계산서(면세) 1.전자과세 2.전사영세 3.종이과세/수입(5%) 4.종이면세 5.기타현금(비현금) 6.즉시현금(현금) 7.어음
   ccode, -- 거래처
   writedate, -- 전표일자
   blank, -- 비고
   remarks, -- 참고
   recved_yn, -- 청구분 현금영수증 0.청구 1.영수 2.현금승인완료 3.현금승인취소
   card_yn, -- 미설정(0), 유류비(1), 대중교통비(3) 카드분 현금영수증
   etax_appv_no, -- 세금계산서승인번호
   cng_reason, -- 변경사유
   data_created, -- 생성일
   data_creator, -- 생성자
   data_updater -- 수정자
) 
VALUES (
    {int.Parse(this.cmbOfficeNum.SelectedValue.ToString())}, -- ocode (int, NOT NULL)
    0, -- immd_yn (int, NOT NULL)
    {sChk}, -- tax_type (int, NOT NULL)
    {_dtTable.Rows[0]["ccode"]?.ToString()}, -- ccode (int, NOT NULL)
    '{GMod.ConvertDateTimeToStringFormat(_dtTable.Rows[0]["h_writedate"].ToString(), "yyyy-MM-dd")}', -- writedate (date, NOT NULL)
    0, -- blank (varchar, NOT NULL)
    '{GMod.CnvSQLData(_dtTable.Rows[0]["h_remarks"].ToString())}', -- remarks (varchar, NULL 허용)
    {_dtTable.Rows[0]["h_recved_yn"]?.ToString()}, -- recved_yn (int, NOT NULL)
    0, -- card_yn (int, NOT NULL)
    '{GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString())}', -- etax_appv_no (varchar, NULL 허용)
    '', -- cng_reason (varchar(50) NULL)
    NOW(), -- data_created (datetime, NULL 허용)
    {GVar.LoginUser.UserCode.ToString()}, -- data_creator (int, NOT NULL)
    {GVar.LoginUser.UserCode.ToString()} -- data_updater (int, NOT NULL)
)";

            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
            {
                SetErrDataTable(_sAppvNo, "매입세금계산서[MAST] 생성시 오류가 발생하였습니다.");
                return iKey;
            }

            // The new key is read right after the header insert, before any line is inserted.
            iKey = dbMst.GetLastID();

            //상세테이블 저장
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];

                sSql = string.Empty;

                // Lines use the HomeTax price and quantity (0 already turned into 1), with empty
                // specification and unit.
                sSql = "INSERT INTO buy_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                sSql += "qty, price, sup_amt, vat, remarks, ";
                sSql += "data_created, data_creator,data_updater) VALUES (";
                sSql += " " + iKey.ToString(); //m
                sSql += ", " + dr["seq"]?.ToString();
                sSql += ", '" + GMod.ConvertDateTimeToStringFormat(dr["dealdate"].ToString(), "yyyy-MM-dd") + "'";
                sSql += ", '" + GMod.CnvSQLData(dr["pname"].ToString()) + "'"; //hometax에서 가져온 상품명
                sSql += ", ''"; //규격 없이 처리
                sSql += ", ''"; //단위 없이 처리
                sSql += ", " + dr["qty"]?.ToString();
                sSql += ", " + dr["price"]?.ToString();
                sSql += ", " + dr["sup_amt"]?.ToString();
                sSql += ", " + dr["vat"]?.ToString();
                sSql += ", '" + GMod.CnvSQLData(dr["remarks_det"].ToString()) + "'";
                sSql += ", NOW()";
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += " )";

                if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                {
                    this.SetErrDataTable(_sAppvNo, "매입세금계산서[DET] 생성시 오류가 발생하였습니다.");
                    return -1;
                }
            }

            //전표 관계처리
            sSql = "";
            // Links every line of the new slip to the tax invoice. This must run before
            // InsertAccountbook_Det, which finds linked slips through buy_d.taxno. The affected
            // row count is not checked.
            sSql = "UPDATE buy_m AS a";
            sSql += " INNER JOIN buy_d AS b ON a.midx = b.midx SET";
            sSql += " b.taxno = " + iKey;
            sSql += " WHERE";
            sSql += " a.midx = " + _iBuyKey;

            GVar.Db.ExecuteNonQuery(sSql);

            //국세청매입 에 매입처리midx 연동
            sSql = "";
            // The update is keyed on both approval number and tax type. h_accountbook_code is not
            // written on this path.
            sSql = "UPDATE buy_h_tax_m SET";
            sSql += " h_taxno = " + iKey;
            sSql += " WHERE";
            sSql += " h_appv_no = '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString()) + "'";
            sSql += " AND h_tax_type = " + _dtTable.Rows[0]["h_tax_type"]?.ToString();

            GVar.Db.ExecuteNonQuery(sSql);

            //설정된 경우 회계전표 자동생성
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매입)", bool.TrueString) == bool.TrueString)
            {
                ////회계전표 자동생성 
                InsertAccountbook_Det(iKey, false);
            }

            return iKey;
        }

        /// <summary>
        /// Stores the approval number in the error table's "midx" column next to the message.
        /// </summary>
        private void SetErrDataTable(string _sAppv_no, string _sMsg)
        {
            DataRow drErr = m_dtTable_Err.NewRow();
            drErr["midx"] = _sAppv_no;
            drErr["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(drErr);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog receives the collected errors and the summary text and is shown modally.
            SLinkerErrDialog popup = new SLinkerErrDialog(2);
            popup.m_dtTable = this.m_dtTable_Err;
            popup.m_TotalMsg = _sMsg;
            popup.Owner = Owner;
            popup.ShowDialog();
        }
        #endregion

        private void cmbOfficeNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The office drives both the registration-number filter and the mapping joins, so a
            // new office requeries at once, skipping the first selection made during load.
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.PerformClick();
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            //팝업창 띄우기(인수 넘겨주기)
            HomeTaxReportOptionWindow popUp = new HomeTaxReportOptionWindow(this.m_cfgForm);
            // The option window edits the same m_cfgForm object and receives the selected office.
            popUp.m_Ocode = int.Parse(this.cmbOfficeNum.SelectedValue.ToString());
            popUp.Owner = this.Owner;
            popUp.ShowDialog();
        }

        #region 임의경비처리 취소
        /// <summary>
        /// Cancels the cash-expense mark on selected invoices after validation and confirmation.
        /// </summary>
        private void btnCashDelete_Click(object sender, RoutedEventArgs e)
        {
            double dTotalCount = 0;

            //초기화
            m_dtTable_Err.Clear();
            if (CashDeleteValid(out dTotalCount) == false)
                return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료에 한해 임의경비처리를 취소 하시겠습니까?", "확인",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            this.CashDeleteMain(dTotalCount);
            this.Focus();
        }

        /// <summary>
        /// Only rows whose h_cashno is exactly "-1" count.
        /// </summary>
        private bool CashDeleteValid(out double _dMaxCnt)
        {
            _dMaxCnt = 0;
            double dCount = 0;
            //선택한 자료 확인
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("먼저 임의 경비처리 취소를 할 자료를 선택하여 주십시오.");
                return false;
            }

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                if (((DataRowView)item).Row["h_cashno"].ToString() == "-1")
                    dCount++;
            }

            if (dCount == 0)
            {
                MsgBox.ShowInformation("선택한 자료 중 임의경비가 처리된 자료가 없습니다.");
                return false;
            }

            _dMaxCnt = dCount;

            return true;
        }

        /// <summary>
        /// Each qualifying row clears h_cashno in buy_h_tax_m by approval number. The grid row is
        /// changed only when the update touched a row.
        /// </summary>
        private void CashDeleteMain(double _dMaxCnt)
        {
            string sSql = string.Empty;
            double dCount = 0;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "임의경비처리취소중...", _dMaxCnt);

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;

                if (dr["h_cashno"].ToString() == "-1")
                {
                    dlg.Increase();
                    sSql = "";
                    sSql = "UPDATE buy_h_tax_m SET";
                    sSql += " h_cashno = NULL";
                    sSql += " WHERE";
                    sSql += " h_appv_no = '" + GMod.CnvSQLData(dr["h_appv_no"].ToString()) + "'";

                    if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                    {
                        dr["h_cashno"] = DBNull.Value;
                        // linecolor is reset to "000" regardless of the row's other link columns.
                        dr["linecolor"] = "000";
                        dr.AcceptChanges();
                        dCount++;
                    }
                }

            }

            dlg.Close();

            if (_dMaxCnt != dCount)
            {
                this.ShowErrDataTable("※ 처리대상 " + _dMaxCnt + "건 중 " + dCount + "건 성공");
            }
            else
                MsgBox.ShowInformation("완료되었습니다.");
        }
        #endregion

        #region 임의매입 처리 취소
        /// <summary>
        /// Cancels the purchase mark on selected rows whose h_taxno is exactly "-1"; it follows the
        /// same pattern as the cash-expense cancel.
        /// </summary>
        private void btnBuyDelete_Click(object sender, RoutedEventArgs e)
        {
            double dTotalCount = 0;

            //초기화
            m_dtTable_Err.Clear();
            if (BuyDeleteValid(out dTotalCount) == false)
                return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료에 한해 임의매입처리를 취소 하시겠습니까?", "확인",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            this.BuyDeleteMain(dTotalCount);
            this.Focus();
        }
        private bool BuyDeleteValid(out double _dMaxCnt)
        {
            _dMaxCnt = 0;
            double dCount = 0;
            //선택한 자료 확인
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("먼저 임의 매입처리 취소를 할 자료를 선택하여 주십시오.");
                return false;
            }

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                // Rows with a real tax-invoice key are not counted; only the "-1" value qualifies.
                if (((DataRowView)item).Row["h_taxno"].ToString() == "-1")
                    dCount++;
            }

            if (dCount == 0)
            {
                MsgBox.ShowInformation("선택한 자료 중 임의매입이 처리된 자료가 없습니다.");
                return false;
            }

            _dMaxCnt = dCount;

            return true;
        }

        private void BuyDeleteMain(double _dMaxCnt)
        {
            string sSql = string.Empty;
            double dCount = 0;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "임의매입처리취소중...", _dMaxCnt);

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;

                if (dr["h_taxno"].ToString() == "-1")
                {
                    dlg.Increase();
                    sSql = "";
                    // Clears h_taxno by approval number; success updates the grid row and the
                    // success count.
                    sSql = "UPDATE buy_h_tax_m SET";
                    sSql += " h_taxno = NULL";
                    sSql += " WHERE";
                    sSql += " h_appv_no = '" + GMod.CnvSQLData(dr["h_appv_no"].ToString()) + "'";

                    if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                    {
                        dr["h_taxno"] = DBNull.Value;
                        dr["linecolor"] = "000";
                        dr.AcceptChanges();
                        dCount++;
                    }
                }

            }

            dlg.Close();

            if (_dMaxCnt != dCount)
            {
                this.ShowErrDataTable("※ 처리대상 " + _dMaxCnt + "건 중 " + dCount + "건 성공");
            }
            else
                MsgBox.ShowInformation("완료되었습니다.");
        }
        #endregion

        /// 회계전표 자동생성 처리
        private void InsertAccountbook_Det(int _iNidx, bool _bOption = false)
        {
            // Creates one accounting entry for purchase tax invoice _iNidx and stores its key in
            // buy_tax_m.accountbook_code and in immdacc. When slips linked to the invoice are
            // already posted (acnt_stat 2), it posts only the remainder. Missing data at any
            // lookup ends it silently, and no entry is made.
            string p_sSql = string.Empty;
            bool bSale = false;
            string ioacccode, acccode;

            DateTime wdate;
            DataTable iR_dt;
            int GetIdx;

            AccountBookCreate accountBookCreate = new AccountBookCreate(GVar.Db);

            DataTable iR_dr1 = null;
            DataTable iR_dr2 = null;

            //매입전표에서 넘어왔는지 아닌지 판단하여 매입전표 합으로 한다.
            double sumamt1 = 0;
            double sumamt2 = 0;
            double sumvat1 = 0;
            double sumvat2 = 0;

            // _bOption true skips the slip check. Both callers in this file pass false.
            if (_bOption)
            {
                bSale = false;
            }
            else
            {
                //매입에서 넘어왔으면 발주테이블검사
                bSale = GetSaleAccountbookYn(_iNidx);
            }

            //전표일자 가져오기1
            p_sSql = "SELECT a.writedate FROM buy_tax_m AS a WHERE a.midx = " + _iNidx;
            // The entry date is the invoice's write date, cast directly to DateTime.
            iR_dt = GVar.Db.GetDataTable(p_sSql);

            //필터
            if (iR_dt == null)
                return;
            if (iR_dt.Rows.Count == 0)
                return;

            wdate = (DateTime)iR_dt.Rows[0]["writedate"];

            //전표차변금액 산정
            string pname = string.Empty;
            int pCount = 0;

            #region 전표메모산정
            // Default memo is a resource text, the invoice key and "]". It is replaced by the
            // first line's product name when lines exist.
            pname = Properties.Resources.Str05660 + _iNidx.ToString() + "]";
            if (bSale == true)
                p_sSql = "SELECT d.pname";
            else
                p_sSql = "SELECT d.pname";

            if (bSale == true)
            {
                p_sSql += " FROM buy_m AS m";
                p_sSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                
                p_sSql += " WHERE d.taxno = " + _iNidx;
                p_sSql += " AND m.acnt_stat <> 2";
                p_sSql += " ORDER BY d.seq";
            }
            else
            {
                p_sSql += " FROM buy_tax_m AS m";
                p_sSql += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
                p_sSql += " WHERE";
                p_sSql += " m.midx = " + _iNidx;
                p_sSql += " ORDER BY d.seq";
            }

            DataTable dtSub = GVar.Db.GetDataTable(p_sSql);

            if(dtSub!=null)
            {
                pCount = dtSub.Rows.Count;

                if(pCount > 0)
                {
                    // With more than one line, the memo adds the remaining count between two
                    // resource texts. Three lines give the first name, Str04418, "2" and Str03460.
                    pname = dtSub.Rows[0]["pname"].ToString();
                    if (pCount > 1)
                    {
                        pCount = pCount - 1;
                        pname = pname + Properties.Resources.Str04418 + pCount.ToString() + Properties.Resources.Str03460;
                    }
                    
                }
            }
            #endregion

            if (bSale == true)//매입전표에 의해서 들어온거임!!
            {
                //회계처리여부 n인거중에 전표상에서 중복되는것만 잡아옴 회계처리여부 y인거는 중복이 잡힐수가 없음.
                p_sSql = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat";
                // Sums the lines of already-posted slips linked to this invoice. Only customers
                // that have an account_cust row count.
                p_sSql += " FROM";
                p_sSql += " (SELECT d.taxno AS midx, m.ccode, SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
                p_sSql += " FROM buy_m AS m";
                p_sSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                p_sSql += " WHERE d.taxno = " + _iNidx;
                p_sSql += " AND m.acnt_stat = 2";
                p_sSql += " GROUP BY d.taxno, m.ccode) as a";
                p_sSql += " INNER JOIN account_cust AS b ON a.ccode = b.ccode";
                iR_dr1 = GVar.Db.GetDataTable(p_sSql);
                if (iR_dr1 != null && iR_dr1.Rows.Count > 0)
                {
                    // The sums are cast straight to double, so the provider must return SUM
                    // results as double.
                    sumamt1 = (double)iR_dr1.Rows[0]["sumamt"];
                    sumvat1 = (double)iR_dr1.Rows[0]["sumvat"];
                }
            }

            //차변금액 여부 테이블 Reading
            p_sSql = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat, c.acnt_code_buy, c.acnt_etax_buy";
            // Invoice totals come with the customer's account code and both purchase accounts. A
            // customer with no account_cust row returns nothing, and no entry is made.
            p_sSql += " FROM";
            p_sSql += " (((SELECT m.midx, m.ccode, SUM(sup_amt) AS sumamt, SUM(vat) AS sumvat";
            p_sSql += " FROM buy_tax_m AS m";
            p_sSql += " INNER JOIN buy_tax_d AS d ON m.midx = d.midx";
            p_sSql += " WHERE m.midx = " + _iNidx;
            p_sSql += " GROUP BY m.midx, m.ccode) AS a";
            p_sSql += " INNER JOIN account_cust AS b ON a.ccode = b.ccode)";
            p_sSql += " INNER JOIN customers AS c ON a.ccode = c.code)";

            iR_dr2 = GVar.Db.GetDataTable(p_sSql);

            //필터
            if (iR_dr2 == null)
                return;
            // This early return leaves immdacc unchanged.
            if (iR_dr2.Rows.Count == 0)
                return;

            DataRow nRowTemp = iR_dr2.Rows[0];
            sumamt2 = (double)nRowTemp["sumamt"];
            sumvat2 = (double)nRowTemp["sumvat"];

            // Already-posted amounts are subtracted. For example, an invoice of 100000 plus 10000
            // VAT with posted slips of 60000 plus 6000 leaves 40000 plus 4000 to post.
            sumamt2 -= sumamt1;
            sumvat2 -= sumvat1;

            if (bSale == true)
            {
                // When the posted slips already cover the whole invoice, no entry is created.
                if ((sumamt2 + sumvat2) == 0)
                {
                    return;
                }
            }

            //대변 사입계정1 
            ioacccode = nRowTemp["acnt_code_buy"].ToString();

            // A user-chosen account replaces the customer's acnt_etax_buy for this one call, and
            // the flag is cleared at once.
            if (bAcntFind)
            {
                bAcntFind = false;
                acccode = sAcntFind;
            }
            else
            {
                //차변 국세청매입계정1
                acccode = nRowTemp["acnt_etax_buy"].ToString();
            }

            //마스터에 자료구성
            GetIdx = accountBookCreate.CreateMaster(wdate, int.Parse(this.cmbOfficeNum.SelectedValue.ToString()), DataInputPath.ACNT_AUTO_TAX_BUY, -1, "");

            //차변 체크
            accountBookCreate.AddDetail(AccountBookType.Debit, acccode, sumamt2, 0, pname.ToString(), nRowTemp["code"].ToString(), -1, 0);
            // Debit for the supply amount, a separate debit to account 13500 only when VAT is
            // non-zero, and one credit to acnt_code_buy for the total, so the two sides always
            // balance.
            if (sumvat2 != 0) // 부가세금액이 없을 경우 회계아이템 추가하지 않음.
            {
                //차변 부가세 체크
                accountBookCreate.AddDetail(AccountBookType.Debit, "13500", sumvat2, 0, pname, nRowTemp["code"].ToString(), -1, 0);
            }

            //대변체크
            accountBookCreate.AddDetail(AccountBookType.Credit, ioacccode, sumamt2 + sumvat2, 0, pname, nRowTemp["code"].ToString(), -1, 0);

            //디비 쿼리
            p_sSql = "update buy_tax_m set";
            p_sSql = p_sSql + " accountbook_code = " + GetIdx;
            p_sSql += " where";
            p_sSql = p_sSql + " midx = " + _iNidx;

            GVar.Db.ExecuteNonQuery(p_sSql);
            // HomeTaxSaveImmdTax reads this value after the call to fill h_accountbook_code.
            immdacc = GetIdx;

            if (!_bOption)
            {
                //회계연동 안된자료 중 중복된 매입전표만 자료 업데이트
                UpdateAcntStat_BaseTax(_iNidx);
            }
        }

        /// <summary>
        /// True when at least one purchase slip linked to the invoice through buy_d.taxno has
        /// acnt_stat 2. A failed query or a non-single result row returns false.
        /// </summary>
        private bool GetSaleAccountbookYn(int _iNidx)
        {
            ////회계처리여부 y로 되어있는데 회계연동된거 있는지 확인
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "";
            sSql += "SELECT COUNT(*) AS cnt";
            sSql += " FROM buy_m AS m";
            sSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            sSql += " WHERE";
            sSql = sSql + " d.taxno = " + _iNidx;
            sSql += " AND m.acnt_stat = 2";

            dtTable = GVar.Db.GetDataTable(sSql);

            if (dtTable == null)
                return false;

            if (dtTable.Rows.Count == 1)
            {
                DataRow dtRow = dtTable.Rows[0];

                if (int.Parse(dtRow["cnt"].ToString()) > 0)
                    return true;

                return false;
            }

            return false;
        }

        /// <summary>
        /// Sets acnt_stat to 1 on every linked slip that still has 0, one UPDATE per slip; GROUP BY
        /// keeps each slip once.
        /// </summary>
        private void UpdateAcntStat_BaseTax(int _iNidx)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "";
            sSql += "SELECT m.midx";
            sSql += " FROM buy_m AS m";
            sSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            sSql += " WHERE";
            sSql = sSql + " d.taxno = " + _iNidx;
            sSql += " AND m.acnt_stat = 0";
            sSql += " GROUP BY m.midx";

            dtTable = GVar.Db.GetDataTable(sSql);

            if (dtTable == null)
                return;

            if (dtTable.Rows.Count > 0)
            {
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = dtTable.Rows[i];

                    sSql = "";
                    sSql += "UPDATE buy_m SET";
                    sSql += " acnt_stat = 1";
                    sSql += " WHERE";
                    sSql = sSql + " midx = " + dr["midx"]?.ToString();

                    GVar.Db.ExecuteNonQuery(sSql);
                }
            }
        }

        /// 회계전표 삭제처리
        private bool DeleteAccountbook(int _iMstIdx)
        {
            AccountBookCreate accountBookCreate = new AccountBookCreate(GVar.Db);

            if (accountBookCreate.DeleteMaster(_iMstIdx))
            {
                return true;
            }

            return false;
        }

        #region 회계처리취소
        /// <summary>
        /// Reverses the accounting entry on selected invoices that have an entry but no tax-invoice
        /// link.
        /// </summary>
        private void btnAccountDelete_Click(object sender, RoutedEventArgs e)
        {
            double dTotalCount = 0;

            //초기화
            m_dtTable_Err.Clear();
            if (AccountDeleteValid(out dTotalCount) == false)
                return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료에 한해 회계처리를 취소 하시겠습니까?", "확인",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            this.AccountDeleteMain(dTotalCount);
            this.Focus();
        }

        private bool AccountDeleteValid(out double _dMaxCnt)
        {
            _dMaxCnt = 0;
            double dCount = 0;
            //선택한 자료 확인
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("먼저 회계처리 취소를 할 자료를 선택하여 주십시오.");
                return false;
            }

            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                // Requiring an empty h_taxno excludes rows from the tax-invoice path, which
                // ImmdDeleteMain handles instead.
                if (item.Row["h_accountbook_code"].ToString() != "" &&
                    item.Row["h_taxno"].ToString() == "")
                    dCount++;
            }

            if (dCount == 0)
            {
                MsgBox.ShowInformation("선택한 자료 중 회계처리된 자료가 없습니다.");
                return false;
            }

            _dMaxCnt = dCount;

            return true;
        }

        /// <summary>
        /// For each qualifying row, deletes the accounting entry first. It then clears
        /// h_accountbook_code only when that delete succeeded, and counts the row only when the
        /// header update touched a row.
        /// </summary>
        private void AccountDeleteMain(double _dMaxCnt)
        {
            string sSql = string.Empty;
            double dCount = 0;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "임의경비처리취소중...", _dMaxCnt);

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;

                if (dr["h_accountbook_code"].ToString() != ""
                    && dr["h_taxno"].ToString() == "")
                {
                    dlg.Increase();

                    AccountBookCreate accountBookCreate = new AccountBookCreate(GVar.Db);

                    string dTemp = string.Empty;
                    string sTemp = string.Empty;
                    string sAcntCode = dr["h_accountbook_code"].ToString();

                    // For the two fixed DbUser values, the entry's date (as yyyyMMdd) and transseq
                    // are read before DeleteMaster runs. TransDEL uses them after the entry is
                    // gone; if the lookup finds nothing, TransDEL gets empty strings.
                    if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                    {
                        //AM 회계처리 자료조회
                        sSql = string.Empty;
                        sSql = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", int.Parse(dr["h_accountbook_code"].ToString()));
                        DataRow dtRow = GVar.Db.GetDataRow(sSql);

                        if (dtRow != null)
                        {
                            dTemp = ((DateTime)dtRow["dealdate"]).ToString("yyyyMMdd");
                            sTemp = dtRow["transseq"].ToString();
                        }
                    }

                    // A failed DeleteMaster skips the row, leaving it counted as a failure in the
                    // summary.
                    if (accountBookCreate.DeleteMaster(int.Parse(dr["h_accountbook_code"].ToString())))
                    {
                        sSql = "";
                        sSql = "UPDATE buy_h_tax_m SET";
                        sSql += " h_accountbook_code = NULL";
                        sSql += " WHERE";
                        sSql += " h_appv_no = '" + GMod.CnvSQLData(dr["h_appv_no"].ToString()) + "'";

                        if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                        {
                            dr["h_accountbook_code"] = DBNull.Value;
                            dr["linecolor"] = "000";
                            dr.AcceptChanges();
                            dCount++;
                        }

                        // TransDEL runs whenever DeleteMaster succeeded, even if the buy_h_tax_m
                        // update touched no row.
                        if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                        {
                            //회계처리 DEL
                            m_ModAmaranth10.TransDEL(sAcntCode, dTemp, sTemp);
                        }
                    }
                }

            }

            dlg.Close();

            if (_dMaxCnt != dCount)
            {
                this.ShowErrDataTable("※ 처리대상 " + _dMaxCnt + "건 중 " + dCount + "건 성공");
            }
            else
                MsgBox.ShowInformation("완료되었습니다.");
        }
        #endregion

        /// <summary>
        /// Saves the mapping filter index and requeries, skipping the first selection made during
        /// load.
        /// </summary>
        private void cmbSyncCust_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("매핑거래처검색여부", this.cmbSyncCust.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Creates purchase tax invoices and accounting entries for selected unlinked invoices,
        /// without purchase slips.
        /// </summary>
        private void btnImmdSync_Click(object sender, RoutedEventArgs e)
        {
            double dTotalCount = 0;

            //초기화
            m_dtTable_Err.Clear();
            if (ImmdSyncValid(out dTotalCount) == false)
                return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료에 한해 임의발행처리를 하시겠습니까?\n\n회계전표 및 매입세금계산서가 생성됩니다.", "확인",
              MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            // The user may pick the debit account for every invoice in this run. Cancelling the
            // picker offers a fallback to the customer's own account, and answering No ends the
            // run.
            if (System.Windows.MessageBox.Show("국세청매입 계정과목을 직접 선택 하시겠습니까?\n\n※'아니요' 선택 시 [거래처정보]-[회계]-[국세청매입 계정과목]에 설정된 계정으로 생성됩니다.", "확인",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                FindWindowParamsBase @params = new AcntFindWindow.Params("");
                DataRow row = TableBase.ShowFindWindow(new AccountsTable.DataFind(), @params, Window.GetWindow(this));
                if (row != null)
                {
                    bAcntFind = true;
                    sAcntFind = row["code"].ToString();
                }
                else
                {
                    if (System.Windows.MessageBox.Show("선택된 '국세청매입 계정과목'이 없습니다.\n\n[거래처정보]-[회계]-[국세청매입 계정과목]에 설정된 계정으로 처리하시겠습니까?", "확인",
                     MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        return;
                }
            }

            this.ImmdSyncMain(dTotalCount);
            this.Focus();
        }

        /// <summary>
        /// Uses the same eligibility test as BuySyncValid: all three link columns empty.
        /// </summary>
        private bool ImmdSyncValid(out double _dMaxCnt)
        {
            _dMaxCnt = 0;
            double dCount = 0;
            //선택한 자료 확인
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("먼저 임의발행할 자료를 선택하여 주십시오.");
                return false;
            }

            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                if (item.Row["h_taxno"].ToString() == ""
                    && item.Row["h_cashno"].ToString() == ""
                    && item.Row["h_accountbook_code"].ToString() == "")
                    dCount++;
            }

            if (dCount == 0)
            {
                MsgBox.ShowInformation("선택한 자료 중 임의발행이 되지 않는 자료가 있습니다.");
                return false;
            }
            _dMaxCnt = dCount;

            return true;
        }

        /// <summary>
        /// Processes each eligible row and collects no messages from ExportToImmdTax into the error
        /// list. The summary can therefore show failures whose reasons are missing.
        /// </summary>
        private void ImmdSyncMain(double _dMaxCnt)
        {
            double dCount = 0;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "임의발행처리중...", _dMaxCnt);
            // The user's choice is kept here because InsertAccountbook_Det clears bAcntFind after
            // each use. It is restored before every row and cleared once the loop ends.
            bool bAcntFindSel = bAcntFind;

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;

                if (dr["h_taxno"].ToString() == ""
                    && dr["h_cashno"].ToString() == ""
                    && dr["h_accountbook_code"].ToString() == "")
                {
                    dlg.Increase();
                    string sMsg = string.Empty;

                    bAcntFind = bAcntFindSel;
                    if (ExportToImmdTax(dr, int.Parse(this.cmbSname.SelectedValue.ToString()), out sMsg) == true)
                        dCount++;
                }
            }
            bAcntFind = false;

            dlg.Close();

            if (_dMaxCnt != dCount)
            {
                this.ShowErrDataTable("※ 처리대상 " + _dMaxCnt + "건 중 " + dCount + "건 성공");
            }
            else
                MsgBox.ShowInformation("완료되었습니다.");
        }

        ///선택된 국세청매입내역을 전자세금계산서(매입)에 자동처리
        private bool ExportToImmdTax(DataRow _nRow, int _iScode, out string _sMsg)
        {
            // Shares ExportToTax's query and customer mapping but skips product mapping and the
            // slip. It saves only the tax invoice and accounting entry, reporting failure through
            // _sMsg.
            bool bReturn = false;
            DataTable dtTable = null;
            DataTable dtTable2 = null;
            string sSql = string.Empty;

            _sMsg = string.Empty;
            string sAppvNo = _nRow["h_appv_no"].ToString();

            //매입한 자료와 해당 자료의 상세내역을 가져옴
            sSql = "";
            sSql = "SELECT";
            sSql += " a.h_appv_no, a.h_tax_type, a.h_writedate, a.h_issuedate, a.h_transdate,";
            sSql += " a.h_comp_name, a.h_ceo_name, a.h_comp_sn, a.h_sub_comp_sn, a.h_addr,";
            sSql += " a.h_email, a.h_biz_status, a.h_biz_item, a.h_kind, a.h_recved_yn,";
            sSql += " a.h_remarks, a.h_changereason,";
            sSql += " b.seq, b.dealdate, b.pname, IF(b.qty = 0, 1, b.qty) AS qty, b.price, b.sup_amt, b.vat, b.remarks AS remarks_det, ";
            sSql += " IFNULL(c.ccode,-1) AS ccode, IFNULL(p.pcode,-1) AS pcode, ";
            sSql += " ((b.sup_amt + b.vat) / IF(b.qty = 0, 1, b.qty)) as price_cal,";
            sSql += " (b.sup_amt + b.vat) as total, a.h_sup_amt, a.h_vat, a.h_tot_amt";
            sSql += " , c.comp_sn, d.ccode AS temp_ccode";
            sSql += " FROM (((buy_h_tax_m AS a";
            sSql += " INNER JOIN buy_h_tax_d AS b ON a.h_appv_no = b.h_appv_no)";

            //미동기화된거래처 조회하여 홈텍스 자료와 자동 동기화
            sSql += " LEFT JOIN";
            sSql += " (";
            sSql += " SELECT a.ccode, a.custname, b.comp_sn";
            sSql += " FROM customers_h_sync AS a";
            sSql += " INNER JOIN customers AS b ON a.ccode = b.code";
            sSql += " AND b.ocode = " + cmbOfficeNum.SelectedValue.ToString();
            sSql += " LEFT JOIN customers_h_sync2 AS c ON a.ccode = c.ccode WHERE c.midx IS NULL";
            // Unlike ExportToTax, the name mapping here must match both company name and business
            // number.
            sSql += " ) AS c ON a.h_comp_name = c.custname AND a.h_comp_sn = c.comp_sn)";

            //홈택스자료를 사업자번호로 거래처 동기화처리
            sSql += " LEFT JOIN";
            sSql += " (";
            sSql += " SELECT dd.ccode, dd.custname, dd.comp_sn, cc.ocode";
            sSql += " FROM customers AS cc";
            sSql += " INNER JOIN customers_h_sync2 AS dd ON dd.ccode = cc.code";
            sSql += " WHERE cc.ocode = " + cmbOfficeNum.SelectedValue.ToString();
            sSql += " ) AS d ON d.comp_sn = a.h_comp_sn";

            sSql += " LEFT JOIN product_h_sync AS p ON b.pname = p.pname)";

            sSql += " WHERE";
            sSql += " a.h_appv_no = '" + GMod.CnvSQLData(sAppvNo) + "'";
            sSql += " and a.h_taxno is null";
            sSql += " and a.h_cashno is null";
            sSql += " and a.h_accountbook_code is null";
            sSql += " ORDER BY b.seq";

            dtTable = GVar.Db.GetDataTable(sSql);

            // 에러
            if (dtTable == null)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return bReturn;
            }
            // 항목 없음
            if (dtTable.Rows.Count == 0)
            {
                _sMsg = "해당 계산서의 상세내역이 없거나 이미 연동처리된 계산서 입니다.";
                return bReturn;
            }

            if (HomeTaxCust_Sync(dtTable, sAppvNo) == false)
            {
                return bReturn;
            }

            // As in ExportToTax, a business-number mapping replaces ccode on the first row, the
            // only row read for the customer.
            if (dtTable.Rows[0]["temp_ccode"] != DBNull.Value)
            {
                dtTable.Rows[0]["ccode"] = dtTable.Rows[0]["temp_ccode"].ToString();
            }

            sSql = "";
            sSql = "SELECT a.code, a.code1, a.comp_name, a.vattype FROM customers AS a";
            sSql += " WHERE";
            sSql += " a.code = " + dtTable.Rows[0]["ccode"].ToString();

            // The customer lookup only confirms the customer exists; its columns are not used
            // further.
            dtTable2 = GVar.Db.GetDataTable(sSql);

            // 에러
            if (dtTable2 == null)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return bReturn;
            }
            // 항목 없음
            if (dtTable2.Rows.Count <= 0)
            {
                _sMsg = "매핑된 거래처의 기본정보를 가져오지 못했습니다.";
                return bReturn;
            }

            //매입세금계산서저장(m,d)
            int iTaxKey = this.HomeTaxSaveImmdTax(dtTable, -1, out _sMsg);
            // -1 means no header, or a failed line; _sMsg already holds the reason.
            if (iTaxKey == -1)
                return bReturn;

            bReturn = true;

            return bReturn;
        }

        /// <summary>
        /// 매입세금계산서 Tax 테이블 저장 [tax_m], [tax_d]
        /// </summary>
        /// <returns>전표번호</returns>
        private int HomeTaxSaveImmdTax(DataTable _dtTable, int _iBuyKey, out string _sMsg)
        {
            // Like HomeTaxSaveBuyTax, but with immd_yn 1 and no slip link. It also writes the
            // accounting key to the HomeTax header so ImmdDeleteMain can undo both links.
            string sSql = string.Empty;

            _sMsg = string.Empty;
            int iKey = -1;

            string sChk;

            SaleTaxTable dbMst = new SaleTaxTable(GVar.Db);

            //마스터테이블 저장
            if (_dtTable.Rows[0]["h_tax_type"].ToString() == "0")
            {
                // 영수(계산서면세)
                sChk = "0";
            }
            else if (double.Parse(_dtTable.Rows[0]["h_vat"].ToString()) == 0)
            {
                sChk = "2";	//영세
            }
            else
            {
                // 전자세금계산서 과세
                sChk = "1";
            }

            // The office value is taken from the combo text as is; the other values match
            // HomeTaxSaveBuyTax.
            sSql = $@"
INSERT INTO buy_tax_m (
   ocode, -- 점포
   immd_yn, -- 즉시발행여부
   tax_type, -- 계산서분류 0.계산서(면세) 1.전자과세 2.전사영세 3.종이과세/수입(5%) 4.종이면세 5.기타현금(비현금) 6.즉시현금(현금) 7.어음
   ccode, -- 거래처
   writedate, -- 전표일자
   blank, -- 비고
   remarks, -- 참고
   recved_yn, -- 청구분 현금영수증 0.청구 1.영수 2.현금승인완료 3.현금승인취소
   card_yn, -- 미설정(0), 유류비(1), 대중교통비(3) 카드분 현금영수증
   etax_appv_no, -- 세금계산서승인번호
   cng_reason, -- 변경사유
   data_created, -- 생성일
   data_creator, -- 생성자
   data_updater -- 수정자
) 
VALUES (
    {this.cmbOfficeNum.SelectedValue.ToString()}, -- ocode (int, NOT NULL)
    1, -- immd_yn (int, NOT NULL)
    {sChk}, -- tax_type (int, NOT NULL)
    {_dtTable.Rows[0]["ccode"]?.ToString()}, -- ccode (int, NOT NULL)
    '{GMod.ConvertDateTimeToStringFormat(_dtTable.Rows[0]["h_writedate"].ToString(), "yyyy-MM-dd")}', -- writedate (date, NOT NULL)
    0, -- blank (varchar, NOT NULL)
    '{GMod.CnvSQLData(_dtTable.Rows[0]["h_remarks"].ToString())}', -- remarks (varchar, NULL 허용)
    {_dtTable.Rows[0]["h_recved_yn"]?.ToString()}, -- recved_yn (int, NOT NULL)
    0, -- card_yn (int, NOT NULL)
    '{GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString())}', -- etax_appv_no (varchar, NULL 허용)
    '', -- cng_reason (varchar(50) NULL)
    NOW(), -- data_created (datetime, NULL 허용)
    {GVar.LoginUser.UserCode.ToString()}, -- data_creator (int, NOT NULL)
    {GVar.LoginUser.UserCode.ToString()} -- data_updater (int, NOT NULL)
)";
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
            {
                _sMsg = "매입세금계산서[MAST] 생성시 오류가 발생하였습니다.";
                return iKey;
            }
            iKey = dbMst.GetLastID();
            // Reset so a key left from an earlier invoice is never written. If auto-accounting is
            // off or creates nothing, h_accountbook_code becomes NULL.
            immdacc = 0;

            //상세테이블 저장
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];

                sSql = string.Empty;

                sSql = "INSERT INTO buy_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                sSql += "qty, price, sup_amt, vat, remarks, ";
                sSql += "data_created, data_creator,data_updater) VALUES (";
                sSql += " " + iKey.ToString();
                sSql += ", " + dr["seq"]?.ToString();
                sSql += ", '" + GMod.ConvertDateTimeToStringFormat(dr["dealdate"].ToString(), "yyyy-MM-dd") + "'";
                sSql += ", '" + GMod.CnvSQLData(dr["pname"].ToString()) + "'";
                sSql += ", ''";
                sSql += ", ''";
                sSql += ", " + dr["qty"]?.ToString();
                sSql += ", " + dr["price"]?.ToString();
                sSql += ", " + dr["sup_amt"]?.ToString();
                sSql += ", " + dr["vat"]?.ToString();
                sSql += ", '" + GMod.CnvSQLData(dr["remarks_det"].ToString()) + "'";
                sSql += ", NOW()";
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                sSql += " )";

                if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                {
                    _sMsg = "매입세금계산서[DET] 생성시 오류가 발생하였습니다.";
                    return -1;
                }
            }

            //설정된 경우 회계전표 자동생성
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매입)", bool.TrueString) == bool.TrueString)
            {
                ////회계전표 자동생성 
                InsertAccountbook_Det(iKey, false);

                //회계처리 ADD
                if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                {
                    // After a successful accounting run, the two fixed DbUser values also pass the
                    // new entry key to TransInsert. The key is read back from buy_tax_m.
                    string dbMstSel = string.Empty;
                    dbMstSel = "SELECT accountbook_code FROM buy_tax_m WHERE midx = " + iKey;
                    DataRow dbMstSelRow = GVar.Db.GetDataRow(dbMstSel);
                    if (dbMstSelRow != null)
                    {
                        m_ModAmaranth10.TransInsert(GMod.ConvertToInt(dbMstSelRow["accountbook_code"]));
                    }
                }

            }

            //국세청매입 에 매입처리midx 연동
            sSql = "";
            sSql = "UPDATE buy_h_tax_m SET";
            sSql += " h_taxno = " + iKey;
            // Both link columns are set in one update keyed on approval number and tax type. In
            // this screen, only this path writes them together.
            sSql += ", h_accountbook_code = " + (immdacc > 0 ? immdacc.ToString() : "NULL");
            sSql += " WHERE";
            sSql += " h_appv_no = '" + GMod.CnvSQLData(_dtTable.Rows[0]["h_appv_no"].ToString()) + "'";
            sSql += " AND h_tax_type = " + _dtTable.Rows[0]["h_tax_type"]?.ToString();

            GVar.Db.ExecuteNonQuery(sSql);

            return iKey;
        }

        #region 임의발행취소
        /// <summary>
        /// Undoes the tax-invoice path: removes the accounting entry, the tax invoice and both
        /// links.
        /// </summary>
        private void btnImmdDelete_Click(object sender, RoutedEventArgs e)
        {
            double dTotalCount = 0;

            //초기화
            m_dtTable_Err.Clear();
            if (ImmdDeleteValid(out dTotalCount) == false)
                return;

            if (System.Windows.MessageBox.Show("정말 선택한 자료에 한해 임의발행처리를 취소 하시겠습니까?", "확인",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            this.ImmdDeleteMain(dTotalCount);
            this.Focus();
        }

        private bool ImmdDeleteValid(out double _dMaxCnt)
        {
            _dMaxCnt = 0;
            double dCount = 0;
            //선택한 자료 확인
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("먼저 임의발행처리 취소를 할 자료를 선택하여 주십시오.");
                return false;
            }

            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                // Both h_taxno and h_accountbook_code must be set. Rows linked through ExportToTax
                // keep h_accountbook_code NULL in buy_h_tax_m and are not counted.
                if (item.Row["h_taxno"].ToString() != ""
                    && item.Row["h_accountbook_code"].ToString() != "")
                    dCount++;
            }

            if (dCount == 0)
            {
                MsgBox.ShowInformation("선택한 자료 중 임의발행이 처리된 자료가 없습니다.");
                return false;
            }

            _dMaxCnt = dCount;

            return true;
        }

        /// <summary>
        /// Per row, the order is: accounting entry, tax-invoice lines, tax-invoice header, then the
        /// HomeTax links. The external deletion runs last.
        /// </summary>
        private void ImmdDeleteMain(double _dMaxCnt)
        {
            string sSql = string.Empty;
            double dCount = 0;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "임의발행처리취소중...", _dMaxCnt);

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;

                if (dr["h_taxno"].ToString() != ""
                    && dr["h_accountbook_code"].ToString() != "")
                {
                    dlg.Increase();

                    AccountBookCreate accountBookCreate = new AccountBookCreate(GVar.Db);

                    string dTemp = string.Empty;
                    string sTemp = string.Empty;
                    string sAcntCode = dr["h_accountbook_code"].ToString();

                    // As in AccountDeleteMain, the date and transseq for TransDEL are read before
                    // the entry is deleted.
                    if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                    {
                        sSql = string.Empty;
                        sSql = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", int.Parse(dr["h_accountbook_code"].ToString()));
                        DataRow dtRow = GVar.Db.GetDataRow(sSql);

                        if (dtRow != null)
                        {
                            dTemp = ((DateTime)dtRow["dealdate"]).ToString("yyyyMMdd");
                            sTemp = dtRow["transseq"].ToString();
                        }
                    }

                    // A failed DeleteMaster skips the row and leaves its tax invoice in place.
                    if (accountBookCreate.DeleteMaster(int.Parse(dr["h_accountbook_code"].ToString())))
                    {
                        //매입세금계산서 삭제
                        sSql = string.Empty;
                        sSql = " delete from buy_tax_d ";
                        sSql = sSql + " where midx = " + dr["h_taxno"].ToString();

                        // A delete that touches no rows ends the whole loop, so the remaining
                        // selected rows are left untouched and counted as failures.
                        if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                            break;

                        sSql = string.Empty;
                        sSql = " delete from buy_tax_m ";
                        sSql = sSql + " where midx = " + dr["h_taxno"].ToString();

                        if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                            break;

                        sSql = "";
                        sSql = "UPDATE buy_h_tax_m SET";
                        sSql += " h_taxno = NULL,";
                        sSql += " h_accountbook_code = NULL";
                        sSql += " WHERE";
                        sSql += " h_appv_no = '" + GMod.CnvSQLData(dr["h_appv_no"].ToString()) + "'";

                        // The grid row is cleared and counted only when the header update touched
                        // a row.
                        if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                        {
                            dr["h_taxno"] = DBNull.Value;
                            dr["h_accountbook_code"] = DBNull.Value;
                            dr["linecolor"] = "000";
                            dr.AcceptChanges();
                            dCount++;
                        }

                        // TransDEL receives the entry code, date and transseq captured before the
                        // deletion.
                        if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                        {
                            //회계처리 DEL
                            m_ModAmaranth10.TransDEL(sAcntCode, dTemp, sTemp);
                        }

                    }
                }
            }

            dlg.Close();

            if (_dMaxCnt != dCount)
            {
                this.ShowErrDataTable("※ 처리대상 " + _dMaxCnt + "건 중 " + dCount + "건 성공");
            }
            else
                MsgBox.ShowInformation("완료되었습니다.");
        }
        #endregion
    }
}
