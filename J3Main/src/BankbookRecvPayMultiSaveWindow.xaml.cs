/*
 * Records one receipt (sale, part 11, "receive" table) or one payment (buy, part 10, "payment"
 * table) against a single bank_log row, and lets the bank amount be split over several entries for
 * different customers or linked deals. Window_Loaded fills the read-only bank fields and an empty
 * working table. The save button checks the amount against what is left, builds rows in
 * AssignData, validates them in IsValid, then writes them through DbInsert or DbUpdate and
 * Save_After. Each saved entry is added to the grid table m_dtTable_Complex, and m_dSavedTotal
 * tracks the sum of their totals. While a difference remains the form resets for the next entry;
 * otherwise the dialog closes. Every entry of one session shares the bank_log_link number held in
 * m_sComplexNum.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;

namespace J3Main
{
    public partial class BankbookRecvPayMultiSaveWindow : Window
    {
        /// <summary>
        /// Database helper for the receive/payment tables: insert, update, delete, change log and
        /// account posting, plus the key column name that GetRowKey reads from grid rows.
        /// </summary>
        RecvPayTable m_dbObject;    

        /// <summary>
        /// Working table for the entry on the form. LoadDataTable sets its columns, AssignData
        /// rebuilds its rows from the bank log before each save, and RefreshData reads Rows[0] back
        /// into the controls.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Bank log rows matched by m_sCodes. Rows[0] feeds the read-only bank fields and the trade
        /// date, and AssignData creates one working row per row here.
        /// </summary>
        DataTable m_dtTable_BankLog;
        /// <summary>
        /// Grid source listing the entries saved in this session. It stays null until the first
        /// save (ComplexVirtual creates it) and is set back to null once its last row is deleted.
        /// </summary>
        DataTable m_dtTable_Complex;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// ISSUED is set by RefreshData when an edited sale row carries a tax invoice number; the
        /// save and delete buttons then refuse to act.
        /// </summary>
        enum ReceiveTaxType
        {
            NONE,     // 세금계산서 미발행
            ISSUED,   // 세금계산서 발행(수정, 취소 불가)
        }

        /// <summary>
        /// Also picks MainTable and the BizMode, and it is the linktype written to bank_log_link
        /// and bank_log in DbInsert.
        /// </summary>
        private int m_iPart;    // 판매입력 : 11, 구매입력 : 10
        private BizMode m_BizMode;
        private bool m_bPastDayInputYn;
        private DateTime m_DtToday;
        /// <summary>
        /// Inserted as is into the WHERE clause of LoadBankLogData. At least one bank_log row must
        /// match, because Rows[0] is read without a row check.
        /// </summary>
        public string m_sCodes;
        /// <summary>
        /// Master index of the linked sale or buy deal; -1 means no link. Set by ReFreshSaleData
        /// and RefreshData, and cleared after each save and on customer change.
        /// </summary>
        private int m_iMasterIndex; // 선택한 거래번호의 인덱스값
               /// <summary>
               /// Copied from the AddonProjectManage setting in Window_Loaded. It turns on the
               /// project finder, the project reset on customer change and the customer–project
               /// check in IsValid.
               /// </summary>
               bool m_bProjectUseYn;
        private ProjectFindWindow.Params m_parm_Project;

        /// <summary>
        /// Called after each successful save with the saved Nidx and the save mode in effect at
        /// that moment.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        public SaveWindowDelegate DeleteHandler { private get; set; }
        /// <summary>
        /// Key of the row being edited as a string. It is "-1" for a new entry, set from the grid
        /// selection, and taken from the working row after an insert.
        /// </summary>
        public string   Nidx            { get; set; }
        SaveMode        m_saveMode;
        /// <summary>
        /// Empty until the first DbInsert of the session, then the bank_log_link nidx reused by
        /// each later entry. DataDelete clears it when the grid becomes empty.
        /// </summary>
        string          m_sComplexNum;
        /// <summary>
        /// Customer code of the row loaded for editing, or empty for a new entry. It is compared
        /// with fbCustomers.Code to detect a customer change during an edit.
        /// </summary>
        string          m_ccode     = string.Empty;
        /// <summary>
        /// Total of the row as loaded. Save_After adds it back to the previous customer's balance
        /// when an edit moved the entry to another customer.
        /// </summary>
        double          m_Total     = 0;
        /// <summary>
        /// amount + dc + usepoint of the row as loaded. Get_cur adds it back when it previews a
        /// balance during an edit, and Set_OldValue resets it to 0 when the customer differs.
        /// </summary>
        double          m_fOldTot   = 0;
        /// <summary>
        /// Office used by DeleteComplexNum and by the office-level balance updates. The caller's
        /// _iOcode replaces the login office only when one of the two customer-sharing addons is on
        /// and a value other than -1 was passed.
        /// </summary>
        int             m_iOcode;

        private ReceiveTaxType m_ReceiveTaxType;

        /// <summary>
        /// Holds the sum of the total column over m_dtTable_Complex. It is recounted on customer
        /// find, on a switch to edit and after an edit save, raised after a new save, and lowered
        /// (never below 0) after a delete.
        /// </summary>
        private double m_dSavedTotal;   // 남은 입력 가능 금액 계산용

        /// <summary>
        /// Set true after any successful save or delete, so the caller can tell that data changed
        /// even if the user later closes the window.
        /// </summary>
        public bool bSaved { get; private set; }

        private string MainTable = string.Empty;

        /// <summary>
        /// _iPart 10 sets up buying and 11 sets up selling. Any other value leaves MainTable empty
        /// and the BizMode and customer-finder parameters unset.
        /// </summary>
        public BankbookRecvPayMultiSaveWindow(int _iPart, string sCodes, int _iOcode = -1)
        {
            InitializeComponent();

            m_sCodes = sCodes;
            m_iPart = _iPart;
            // The customer finder is limited to the login office and to the chosen business mode.
            switch (m_iPart)
            {
                case 10:
                    MainTable = "payment";
                    m_BizMode = BizMode.BUY;
                    labFindSale.Content = Properties.Resources.Str05034;    // 구매

                    CustomersFindWindow.Params par = new CustomersFindWindow.Params(string.Empty);
                    par.Ocode = GVar.LoginUser.OfficeCode; par.BizMode = m_BizMode;
                    fbCustomers.Parms = par;

                    break;

                case 11:
                    MainTable = "receive";
                    m_BizMode = BizMode.SALE;
                    labFindSale.Content = Properties.Resources.Str01514;

                    CustomersFindWindow.Params par2 = new CustomersFindWindow.Params(string.Empty);
                    par2.Ocode = GVar.LoginUser.OfficeCode; par2.BizMode = m_BizMode;
                    fbCustomers.Parms = par2;
                    break;
            }

            // The database object and the user form/grid settings are created before the window
            // loads, because Window_Loaded and InitSpread read them.
            m_dbObject = new RecvPayTable(GVar.Db); 

            m_cfgForm   = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid   = GMod.GetUserGridConfig(m_cfgForm.GetID());

            Nidx = "-1";
            m_sComplexNum = "";
            m_fOldTot = 0;
            m_iOcode = GVar.LoginUser.OfficeCode;
            // Only with one of these addons may the window run against another office's balances;
            // otherwise m_iOcode stays the login user's office.
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                if (_iOcode == -1)
                    m_iOcode = GVar.LoginUser.OfficeCode;
                else
                    m_iOcode = _iOcode;
            }
            // The window always opens in new-entry mode with no tax-invoice lock; a grid row must
            // be chosen to switch to editing.
            m_saveMode = SaveMode.ADDNEW;
            m_ReceiveTaxType = ReceiveTaxType.NONE;
        }

        #region Event Handlers ----------------------------------------------------------------------
        /// <summary>
        /// Load order matters. The common load and settings come first, then the bank log row
        /// (which sets the read-only fields and txtAmt), then the empty working table; a failure at
        /// either load closes the window. The per-mode labels, the project finder and the grid
        /// follow.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtDc.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtPresent.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtBefore.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtAmt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtRemainAmt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;            

            // Today (the DB date) and the past-date right, which CheckChangeDayYn uses.
            m_DtToday = GMod.GetSeverTime();
            // The past-date right is checked under a separate key for buying and for selling, and
            // decides whether CheckChangeDayYn accepts dates earlier than m_DtToday.
            m_bPastDayInputYn = GVar.Auth.CheckAuth(m_BizMode == BizMode.BUY ? "RecvPayPastDay_BUY" : "RecvPayPastDay_SALE", AuthorityType.VIEW_OR_USE, false, true, false);

            #region 가게수정부분
            Modules.FillComboBoxUtil.Fill(cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), Modules.FillComboBoxUtil.TopItemType.NONE);
            #endregion

            if (!LoadBankLogData())
            {
                this.Close();
                return;
            }

            // Requests the row with nidx -1, which the code uses as its not-yet-saved key. The
            // result serves as the column set that AssignData later fills.
            if (!LoadDataTable("-1"))
            {
                this.Close();
                return;
            }

            // Both modes show the same panels. Only the label texts differ between withdrawal
            // wording (10) and deposit wording (11).
            switch (m_iPart)
            {
                case 10:
                    dpCustomer.Visibility = Visibility.Visible;
                    dpEmployees.Visibility = Visibility.Visible;
                    dpSaleNum.Visibility = Visibility.Visible;
                    dpCasBookAcnt.Visibility = Visibility.Collapsed;
                    
                    dpUsersType.Visibility = Visibility.Visible;
                    

                    lblRemarks.Content = Properties.Resources.Str00280;     // nonlang // appstr 적요
                    lblAmount.Content = Properties.Resources.Str08006;      // nonlang // appstr 출금액
                    labAmt.Content = Properties.Resources.Str08006;     // appstr 출금액
                    lblPresent.Content = Properties.Resources.Str08008;     // nonlang // appstr 출금후잔액
                    lblDc.Content = Properties.Resources.Str06181;
                    lblBefore.Content = Properties.Resources.Str08002;
                    chkKeepDate.Content = Properties.Resources.Str12006;    // nonlang // appstr 출금전표 거래일자 유지

                    break;

                case 11:

                    dpCustomer.Visibility = Visibility.Visible;
                    dpEmployees.Visibility = Visibility.Visible;
                    dpSaleNum.Visibility = Visibility.Visible;
                    dpCasBookAcnt.Visibility = Visibility.Collapsed;
                    
                    dpUsersType.Visibility = Visibility.Visible;
                    

                    lblRemarks.Content = Properties.Resources.Str00280;     // nonlang // appstr 적요
                    lblAmount.Content = Properties.Resources.Str00051;      // nonlang // appstr 입금액
                    labAmt.Content = Properties.Resources.Str00051;     // appstr 입금액
                    lblPresent.Content = Properties.Resources.Str03198;     // nonlang // appstr 입금후잔액
                    lblDc.Content = Properties.Resources.Str00073;
                    lblBefore.Content = Properties.Resources.Str00095;
                    chkKeepDate.Content = Properties.Resources.Str12005;    // nonlang // appstr 입금전표 거래일자 유지
                    
                    break;
            }

            #region 공과메뉴 추가(현장에 맞게 보이기,숨기기 처리)
            m_bProjectUseYn = GVar.ConfigDB.AddonProjectManage;
            if (m_bProjectUseYn && m_iPart != 2)
            {
                // The project finder may add new projects and needs a customer first;
                // fbCustomers_AfterFind later narrows it to the chosen customer's code.
                m_parm_Project = new ProjectFindWindow.Params(string.Empty);
                m_parm_Project.Ocode = GVar.LoginUser.OfficeCode;
                m_parm_Project.IsAllowAddNew = true;
                m_parm_Project.IsMustCustomerSearch = true;
                fbProject.Parms = m_parm_Project;

                this.pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                this.pnlFbProject.Visibility = Visibility.Collapsed;
            }
            #endregion

            // 마감일 이후로 바꿀 수 없도록(m_dtTable_BankLog.Rows[0]["dealdate"])
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Posted to the dispatcher, so the trade date is set from the bank row only after
                // the current load handler has returned.
                this.dtpTradeDate.DateTime = DateTime.Parse(m_dtTable_BankLog.Rows[0]["dealdate"].ToString());
            }));

            // The trade-date controls stay disabled until chkDealdate is checked; AssignData uses
            // the trade date only in that case.
            this.dtpTradeDate.IsEnabled = false;
            this.btnToday.IsEnabled = false;
            this.btnTomorrow.IsEnabled = false;

            grbDeal.Header = Properties.Resources.Str03193 + Properties.Resources.Str04012;   // 거래입력 - 등록하기

            InitSpread();
        }

        /// <summary>
        /// Asks before closing once at least one entry is saved and part of the bank amount is
        /// still unbooked. Example: bank amount 100,000 with 60,000 saved leaves 40,000, so the
        /// question appears and No cancels the close. With nothing saved the window closes without
        /// asking.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_dSavedTotal > 0)
            {
                double dRemainAmt = GMod.ConvertToDouble(txtAmt.Text) - m_dSavedTotal;
                if (Math.Abs(dRemainAmt) > 0)
                {
                    if (MsgBox.ShowYesNo(m_BizMode == BizMode.SALE ? string.Format("입금 처리되지 않은 금액이 {0:N0}원 남아있습니다." + "\r\n" + "그래도 닫으시겠습니까?", dRemainAmt)
                        : string.Format("출금 처리되지 않은 금액이 {0:N0}원 남아있습니다." + "\r\n" + "그래도 닫으시겠습니까?", dRemainAmt)
                        , Properties.Resources.Str01055) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        private void InitSpread()
        {
            // The three money columns use the configured decimal places and get total summaries,
            // so the grid footer shows the sum of the entries booked against this bank row.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL | MjDataGrid.MjDataGridStyle.VIEW);

            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.AddTotalSummary("amount");
            dataGrid1.AddTotalSummary("dc");
            dataGrid1.AddTotalSummary("total");
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
           // F2, F3 and F4 act only without modifier keys and go through the buttons, so a
           // disabled button also blocks its shortcut.
           switch (e.Key)
           {
               case Key.F2:
                   if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                       Modules.ControlsUtil.PerformClick(btnComplexNew);
                   break; // new

               case Key.F3:
                   if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                       Modules.ControlsUtil.PerformClick(btnComplexSave);
                   break; // save

               case Key.F4:
                   if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                       Modules.ControlsUtil.PerformClick(btnComplexDelete);
                   break; // del
           }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            fbCustomers.Focus();
            
        }
        #endregion Event Handlers -------------------------------------------------------------------


        #region Private Functions -------------------------------------------------------------------
        /// <summary>
        /// Builds the working table for one row of MainTable. The inner joins to customers and to
        /// bank_log_link (linktype 10 or 11) mean only rows created through a bank link are
        /// returned. The method returns false only when the query yields no table, so an empty
        /// result still counts as success.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            string sql = string.Empty;
            sql += " select ";
            sql += " m.nidx, m.dealdate, ";             // nidx, 거래일자
            sql += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";    // 거래처
            sql += " m.amount, m.total, m.dc, m.dealtype, ";            // 거래금액, 합계금액, 할인, 거래유형
            sql += " m.fee, m.subcode, m.submemo, ";            // 수수료, 거래은행, 적요
            sql += " m.expiredate, m.charge_code, ";            // 만기일, 기타(등록기사)
            sql += " e3.name as charge_name, m.remarks, ";           // 기타(등록기사), 비고
            sql += " m.dealidx, m.input_type, ";        // 판매처리번호, 입력경로        
            sql += " m.billnote_code, bi.code as billnote_name, ";    // 어음번호, 어음발행사
            sql += " m.card_code, cc.name as card_name, ";
            sql += " m.bankbook_code, bb.name as bank_name, ";
            sql += " m.`savepoint`, ";                                            // 거래적립 포인트
            sql += " m.usepoint, ";                                               // 사용 포인트
            // Old total as loaded, used to undo this row in balance previews. Example: amount
            // 50,000, dc 1,000, usepoint 500 gives 51,500.
            sql += " m.amount + m.dc + m.usepoint as oldtot, ";
            sql += " m.usepoint - m.`savepoint` as oldpoint, ";
            sql += " m.gcode, ct.const_name as const_name, ";           // 공과코드 명칭
            sql += " m.accountbook_code,";                                       // 출납장 코드
            sql += " m.data_creator, e2.name as data_creator_name, ";   // 작성자 ==> 가게수정 부분
            sql += " m.data_updater, e3.name as data_updater_name, ";   // 수정자 ==> 가게수정 부분
            sql += " m.data_updated, m.data_created,";                           // 수정일, 등록일
            // Both balances come out as net values. Example: arrear 30,000 and receivable 50,000
            // give cur_arrear -20,000 and cur_recvbl 20,000.
            sql += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype, ";  // 미수금, 미불금, 세금계산서번호, 구입처 또는 판매처
            sql += " m.b_logcode";
                 
            // These sale-only columns exist in the table only in SALE mode, which is why
            // AssignData writes them only then.
            if (m_BizMode == BizMode.SALE)
            {
                sql += " ,m.ret_pair_nidx, m.approvaltype, m.changemoney";
            }
            sql += " , m.userstype";

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                sql += ", m.taxRefund";
            }

            sql += " from " + MainTable + " m ";
            sql += " inner join customers c on m.ccode = c.code ";
            sql += " inner join bank_log_link AS bl ON bl.linkcode = m.nidx and bl.linktype in (10, 11) ";
            sql += " left join employees e1 on m.data_updater = e1.code ";
            sql += " left join employees e2 on m.data_creator = e2.code ";
            sql += " left join employees e3 on m.charge_code = e3.code ";
            sql += " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
            sql += " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
            sql += " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
            sql += " LEFT JOIN constrt ct ON m.gcode = ct.code ";         
            sql += " where m.nidx = " + _code;

            m_dtTable = (DataTable)GVar.Db.GetDataTable(sql);
            
            if (m_dtTable == null)
                return false;

            return true;
        }

        /// <summary>
        /// 은행거래내역에서 선택한 정보를 바탕으로 하단 필드를 채운다.
        /// </summary>
        /// <returns></returns>
        private bool LoadBankLogData()
        {
            // Reads the bank log row(s) for m_sCodes and copies Rows[0] into the read-only fields.
            // The amount column is aliased from "save" for sales and from "pay" for purchases.
            // txtAmt holds the full bank amount and stays fixed, while txtAmount starts with the
            // same value and is what the user edits.
            string sql = string.Empty;
            string inOutMoney = string.Empty;   // 입/출금액 구분을 위해 사용

            if (m_BizMode == BizMode.SALE)
                inOutMoney = "save";
            else
                inOutMoney = "pay";

            sql = "SELECT a.code, a.bkname, a.number, a.dealdate, a.gubun, a.dealtime";
            sql += ",a.save, a.pay, a." + inOutMoney + " AS amount";
            sql += ", a.bkorder, a.linkcode, a.linktype, a.bankbook_code";
            sql += ", b.name AS submemo";
            sql += ", a.data_creator, a.data_created ";

            sql += " FROM bank_log AS a INNER JOIN bankbook AS b ON a.bankbook_code = b.nidx";
            sql += " WHERE ";
            sql += " code =" + m_sCodes;

            m_dtTable_BankLog = (DataTable)GVar.Db.GetDataTable(sql);


            GVar.Db.CreateTablePrimaryKey(m_dtTable_BankLog, "code");

            if (m_dtTable_BankLog == null)
                return false;

            // From here on Rows[0] is required; an empty result would throw rather than return
            // false.
            dtpDealdate.DateTime = Convert.ToDateTime(m_dtTable_BankLog.Rows[0]["dealdate"].ToString());
            txtTime.Text = m_dtTable_BankLog.Rows[0]["dealtime"].ToString();
            txtGubun.Text = m_dtTable_BankLog.Rows[0]["gubun"].ToString();
            txtAmt.Text = m_dtTable_BankLog.Rows[0][inOutMoney].ToString();
            txtAmount.Text = m_dtTable_BankLog.Rows[0][inOutMoney].ToString();
            txtBkname.Text = m_dtTable_BankLog.Rows[0]["bkname"].ToString();
            txtNumber.Text = m_dtTable_BankLog.Rows[0]["number"].ToString();

            return true;
        }

        /// <summary>
        /// 은행거래내역에서 선택한 행의 "입력"또는 "출금"이 구분되어 왔으므로
        /// 이를 바탕으로 직접 입력폼 데이터를 채운다.
        /// 이후 IsValid()로 걸러준다.
        /// </summary>
        /// <returns></returns>
        private bool AssignData()
        {
            // Rebuilds the working table from scratch, one row per bank log row, with values from
            // the form. Deal type 2 is fixed, points are zero and input_type marks the row as
            // coming from the bank log. In EDIT mode the row keeps Nidx so DbUpdate targets the
            // existing record.
            m_dtTable.Clear();

            foreach (DataRow itm in m_dtTable_BankLog.Rows)
            {
                DataRow dr = m_dtTable.NewRow();

                dr["dealtype"] = 2; // 수금.

                // 당사 계좌복합거래에서 fee차감설정
                string sBankAccountLinkYn = GMod.GetUserConfig("BankAccountLinkUC").GetValue("은행계좌관리_수수료차감", "false");
                // With fee deduction on, the stored amount is reduced by the fee. total is not
                // reduced: amount 100,000, fee 500 and dc 0 give amount 99,500 but total 100,000.
                if (sBankAccountLinkYn == (false.ToString()))
                {
                    dr["amount"] = GMod.ConvertToDouble(txtAmount.Text);
                }
                else
                {
                    dr["amount"] = GMod.ConvertToDouble(txtAmount.Text) - GMod.ConvertToDouble(txtFee.Text);
                }
                dr["dc"] = double.Parse(txtDc.Value.ToString());
                dr["total"] = GMod.ConvertToDouble(txtAmount.Text) + GMod.ConvertToDouble(txtDc.Text);
                dr["fee"] = 0;
                dr["savepoint"] = 0;
                dr["usepoint"] = 0;
                dr["ccode"] = fbCustomers.Code;
                dr["ocode"] = GVar.LoginUser.OfficeCode;
                // The bank date is used unless chkDealdate is checked, in which case the trade
                // date typed by the user wins.
                if (this.chkDealdate.IsChecked == true)
                    dr["dealdate"] = this.dtpTradeDate.DateText;
                else
                    dr["dealdate"] = itm["dealdate"];
                dr["bankbook_code"] = itm["bankbook_code"];

                if (fbEmployees.Code != "")
                    dr["charge_code"] = fbEmployees.Code;
                else
                    dr["charge_code"] = 0;

                if (txtSaleNum.Text != "")
                    dr["dealidx"] = txtSaleNum.Text;
                else
                    dr["dealidx"] = DBNull.Value;

                dr["data_updater"] = GVar.LoginUser.UserCode;
                dr["data_updater_name"] = GVar.LoginUser.UserName;

                // Only the balance column of the current mode is filled, with Get_cur's preview of
                // the customer's balance after this entry.
                if (fbCustomers.Code != "")
                {
                    switch (m_BizMode)
                    {
                        case BizMode.BUY:
                            dr["cur_arrear"] = Get_cur(fbCustomers.Code);
                            break;
                        case BizMode.SALE:
                            dr["cur_recvbl"] = Get_cur(fbCustomers.Code);
                            break;
                    }
                }

                // An edit keeps the row key and copies the creator fields from the bank log row; a
                // new entry records the login user as creator.
                if (m_saveMode != SaveMode.ADDNEW)
                {
                    dr["nidx"] = Nidx;
                    dr["data_creator"] = itm["data_creator"];        // idpk ==> data_creator
                    dr["data_created"] = itm["data_created"];        // created
                }
                else
                {
                    dr["data_creator"] = GVar.LoginUser.UserCode;    // idpk ==> data_creator
                    dr["data_creator_name"] = GVar.LoginUser.UserName;
                }

                dr["input_type"] = DataInputPath.BANKBOOKLOG;
                // subcode and b_logcode tie the entry to the bankbook and to the bank log row it
                // came from.
                dr["subcode"] = itm["bankbook_code"];
                dr["submemo"] = itm["submemo"];
                dr["remarks"] = txtRemarks.Text;

                dr["gcode"] = 0;

                dr["b_logcode"] = itm["code"];


                dr["userstype"] = string.Empty;
                dr["fee"] = txtFee.Text;
                dr["userstype"] = cmbUsersType.Text;

                if (fbProject.Code != "")
                    dr["gcode"] = fbProject.Code;
                else
                    dr["gcode"] = 0;

                // ret_pair_nidx, approvaltype, changemoney and taxRefund are only selected in SALE
                // mode, so writing them in BUY mode would hit missing columns.
                if (m_BizMode == BizMode.SALE)
                {
                    dr["ret_pair_nidx"] = 0;
                    dr["approvaltype"] = 0;
                    dr["changemoney"] = 0;
                    if (GVar.ConfigDB.AddonTaxRefund)
                        dr["taxRefund"] = 0;
                }

                m_dtTable.Rows.Add(dr);
            }
            return true;
        }

        /// <summary>
        /// Checks each working row against the closing date, the past-date right and the linked
        /// deal's customer, then checks the customer–project link once. It shows a message and
        /// returns false at the first failure.
        /// </summary>
        private bool IsValid()
        {
            string sMessage = string.Empty;
            string colName = string.Empty;

            if (m_iPart == 2)
                colName = "sdate";
            else
                colName = "dealdate";

            foreach (System.Data.DataRow dr in m_dtTable.Rows)
            {
                DateTime date = Convert.ToDateTime(dr[colName]);

                // Dates on the closing date itself are also refused, since Compare returning 0
                // falls under <= 0.
                if (DateTime.Compare(date, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    sMessage = string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate.ToString());
                    MessageBox.Show(sMessage, Properties.Resources.Str01055);
                    return false;
                }

                if (m_iPart != 2)
                {
                    // A date earlier than m_DtToday is rejected when m_bPastDayInputYn is false.
                    if (!CheckChangeDayYn(date))
                    {
                        if (m_BizMode == BizMode.SALE)
                            sMessage = Properties.Resources.Str05032;
                        else
                            sMessage = Properties.Resources.Str05053;

                        MessageBox.Show(sMessage, Properties.Resources.Str05033);
                        return false;
                    }

                    // With a linked master deal, the entry's customer must be the deal's customer;
                    // CheckCustIndex lets -1 (no deal) pass.
                    if (!CheckCustIndex(m_iMasterIndex, dr["ccode"].ToString()))
                    {
                        sMessage = "선택한 거래처와 거래번호의 거래처가 일치하지 않습니다. \r\n거래번호 취소 처리 후 다시 진행바랍니다.";
                        MessageBox.Show(sMessage, Properties.Resources.Str01055);
                        return false;
                    }
                }
            }

            // A project is checked only when both a customer and a non-zero project are chosen. A
            // count of "0" in customer_x_constrt means the project is not assigned to that
            // customer.
            if (m_bProjectUseYn == true && fbCustomers.Code.ToString() != "" && fbProject.Code.ToString() != "0" && fbProject.Code.ToString() != "")
            {
                string sqlSel = string.Empty;
                sqlSel = "select count(*) AS cnt from constrt as a inner join customer_x_constrt as b on a.code = b.gcode ";
                sqlSel += " where ";
                sqlSel += " b.ccode = " + fbCustomers.Code;
                sqlSel += " and b.gcode = " + fbProject.Code;

                if (GVar.Db.ExecuteScalar(sqlSel) == "0")
                {
                    MessageBox.Show(Properties.Resources.Str06187, Properties.Resources.Str01055);
                    fbProject.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the customer's stored receivable (SALE) or arrear (BUY), or 0 when no customer
        /// row matches. An empty code is turned into -1 so the query stays valid; any other
        /// non-numeric code makes int.Parse throw.
        /// </summary>
        private double GetRecvPayPrice(string _code)
        {
            string sql;
            double curarrear   = 0;
            double currecvbl   = 0;
            double rtn         = 0;
            if(_code == "")
                 _code = "-1";
            sql = " SELECT a.cur_arrear, a.cur_recvbl FROM customers as a";
            sql += " WHERE a.code = " + int.Parse(_code).ToString();

            DataTable dt = (DataTable)GVar.Db.GetDataTable(sql);
            if(dt.Rows.Count > 0)
            {
                DataRow dr  = dt.Rows[0];
                curarrear   = double.Parse(dr["cur_arrear"].ToString());
                currecvbl   = double.Parse(dr["cur_recvbl"].ToString());
                if (m_BizMode == BizMode.SALE)
                    rtn = currecvbl;
                else
                    rtn = curarrear;
            }
            else
                rtn = 0;
            return rtn;
        }

        /// <summary>
        /// 데이터베이스에 삽입한다.
        /// </summary>
        /// <param name="_dr">입력삽입 DataRow</param>
        /// <param name="_banklinkcode">은행거래내역 고유번호</param>
        /// <returns></returns>
        private bool DbInsert(DataRow _dr, string _banklinkcode)
        {
            // 매출전표 또는 구매전표의 고유번호
            string sBizNidx = string.Empty;
            // Saves one entry and links it to its bank log row. In order it sets the new balance,
            // inserts the row, may publish a receipt for the linked deal, inserts the
            // bank_log_link row, then points bank_log at that link. Any failed step returns false,
            // and later steps are then skipped.
            string sSql = string.Empty;
            string key = "nidx";     // 15/7/1 수정: callerhandler 이용시 에러 방지.
            
            // Stores the balance after this entry. Example: receivable 300,000 and total 100,000
            // give cur_recvbl 200,000.
            if (m_BizMode == BizMode.SALE)
                _dr["cur_recvbl"] = GetRecvPayPrice(fbCustomers.Code) - double.Parse(_dr["total"].ToString());
            else
                _dr["cur_arrear"] = GetRecvPayPrice(fbCustomers.Code) - double.Parse(_dr["total"].ToString());

            #region 매출전표(수금전표) 또는 구매전표(출금전표)를 데이터베이스에 삽입한다.
            if (!m_dbObject.InsertRow_Biz(_dr, true, m_BizMode, true))
                return false;
            #endregion 매출전표(수금전표) 또는 구매전표(출금전표)를 데이터베이스에 삽입한다.

            // Nidx is read from the first working row after the insert, and RefreshSheetRow and
            // CallerHandler use it.
            Nidx = m_dtTable.Rows[0]["nidx"].ToString();

            // A receipt is published for the linked deal only when the entry has a master index
            // and the mode's SaleSaveUC setting for internal publishing is on. The PC setting
            // chooses the SaleSaveUC or the SaleSaveUC2 panel; an open panel with the matching tag
            // is reused, otherwise a new one is created.
            if (m_iMasterIndex > 0)
            {
                //20150722 전표등록 방식에 따른 발행.
                if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {
                    #region 판매입력
                    if (GMod.GetUserConfig("SaleSaveUC_" + m_BizMode.ToString()).GetValue("입금등록시내부발행", false.ToString()) == (true.ToString()))
                    {
                        string sSaleSaveUC_TagName = "SaleSaveUC_" + m_BizMode.ToString();
                        SaleSaveUC SaleSaveUC1 = null;
                        SaleSaveUC1 = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(sSaleSaveUC_TagName) as SaleSaveUC;
                        if (SaleSaveUC1 == null) SaleSaveUC1 = new SaleSaveUC(m_BizMode, m_iMasterIndex);
                        if (m_iMasterIndex != -1) SaleSaveUC1.ReceiptPublish(m_iMasterIndex);
                    }
                    #endregion
                }
                else
                {
                    #region 구매입력

                    if (GMod.GetUserConfig("SaleSaveUC_" + m_BizMode.ToString()).GetValue("입금등록시내부발행", false.ToString()) == (true.ToString()))
                    {
                        string SaleSaveUC2_TagName = "SaleSaveUC2_" + m_BizMode.ToString();
                        SaleSaveUC2 SaleSaveUC2 = null;
                        SaleSaveUC2 = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(SaleSaveUC2_TagName) as SaleSaveUC2;
                        if (SaleSaveUC2 == null) SaleSaveUC2 = new SaleSaveUC2(m_BizMode, m_iMasterIndex);
                        if (m_iMasterIndex > 0) SaleSaveUC2.ReceiptPublish(m_iMasterIndex);
                    }
                    #endregion

                }
            }

            sBizNidx = _dr[key].ToString();

            // 은행거래연결테이블 삽입
            int iBanklinkCode = InsertBankLogLink(sBizNidx, m_iPart);

            if (iBanklinkCode == -1)
                return false;

            #region 은행거래내역 테이블 삭제되지 않고 법인용으로 수정
            // bank_log is updated, not deleted: it records the link number and the part as
            // linktype. An update that touches no row counts as a failure.
            sSql = "UPDATE bank_log SET linkcode = " + iBanklinkCode;
            sSql += ", linktype = " + m_iPart;
            sSql += ", data_updater = " + GVar.LoginUser.UserCode;
            sSql += " WHERE code = " + _banklinkcode;
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                return false;
            #endregion

            // Only the first insert of a session fixes the link number; later entries reuse it
            // through InsertBankLogLink.
            if (string.IsNullOrEmpty(m_sComplexNum))
            {
                m_sComplexNum = iBanklinkCode.ToString();
            }

            return true;
        }
        
        /// <summary>
        /// Deletes the grid row at _rowHandle and reverses its effects. The steps are: refuse rows
        /// with a tax invoice, confirm with the user, prepare bill-note cleanup for deal type 3,
        /// log, add the total back to the customer balance, delete the row, remove the bill note,
        /// reverse points, then update the grid and m_dSavedTotal.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            // 이 처리는 VERY IMPORTANT 합니다 //
            int BillCreateType = 0;
            bool bIsPublish = false;
            string key = GetRowKey(_rowHandle);

            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // The row handle is mapped to a list index because grid sorting or grouping can change
            // the visual order against m_dtTable_Complex.
            DataRow slRow = m_dtTable_Complex.Rows[(dataGrid1.GetListIndexByRowHandle(_rowHandle))];

            if(slRow["taxno"].ToString() != "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str06168, "");
                return false;
            }

            int ccode = int.Parse(slRow["ccode"].ToString());
            double total = double.Parse(slRow["total"].ToString());
            int dealtype = int.Parse(slRow["dealtype"].ToString());
            string bill_code = slRow["billnote_code"].ToString();
            double dCurPoint = double.Parse(slRow["savepoint"].ToString());
            double dUsePoint = double.Parse(slRow["usepoint"].ToString());
            double dAddpt = 0;

            int iOcode = -1;
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                iOcode = GMod.ConvertToInt(slRow["ocode"]);
            }

            string title = Properties.Resources.Str06162;

            switch (m_BizMode)
            {
                case BizMode.BUY:
                    title = Properties.Resources.Str06154;
                    break;

                case BizMode.SALE:
                    title = Properties.Resources.Str06158;
                    break;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, title) == System.Windows.MessageBoxResult.No)
            {
                return false;
            }

            if (dealtype == 3)
            {
                if (!RecvPayTable.Before_BillNote_Update(m_BizMode, bill_code, key, out BillCreateType, out bIsPublish))
                {
                    return false;
                }
            }

            //  수불관리 로그
            m_dbObject.WriteLog(null,m_BizMode, 2, int.Parse(key), 0, DataInputPath.BASIC);

            // Reverses DbInsert's balance change. Example: a receivable of 200,000 after a 100,000
            // entry becomes 300,000 again.
            if (!Before_Customers_Update_Complex(ccode, total))
                return false;

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (m_BizMode == BizMode.BUY)
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, ccode, iOcode, "arrear", total);
                }
                else if (m_BizMode == BizMode.SALE)
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, ccode, iOcode, "recvbl", total);
                }
            }

            
            if (!m_dbObject.DeleteRow_Biz(key, false, m_BizMode, true, 0, true))
                return false;

            if (dealtype == 3)
            {
                if (BillCreateType > 0)
                {
                    RecvPayTable.DelBillNote(bill_code, BillCreateType, bIsPublish);
                }
            }

            // Net point change to restore. Example: usepoint 0 and savepoint 300 give -300, which
            // is added to cur_pt; a result of 0 skips the update.
            dAddpt = dUsePoint - dCurPoint;
            if ((dAddpt != 0))
            {
                if (!Before_Customers_CurnPoint(ccode, dAddpt))
                    return false;
            }

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && dAddpt != 0)
            {
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, ccode, iOcode, "pt", dAddpt);
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            
            GVar.Db.DataRowDelete(m_dtTable_Complex, key);
            dataGrid1.View.Focus();
            // The saved total drops by the deleted row and is floored at 0, so the remaining
            // amount can never exceed the bank amount.
            m_dSavedTotal -= total;
            if (m_dSavedTotal < 0)
                m_dSavedTotal = 0;
            DispTotal_Sub();

            // After the last entry is deleted, the shared link number is cleared from the table
            // rows and m_dtTable_Complex becomes null; btnComplexDelete_Click then resets the
            // form.
            if (m_dtTable_Complex.Rows.Count == 0)
            {
                DeleteComplexNum();
                m_sComplexNum = "";
                m_dtTable_Complex = null;
            }

            return true;
        }

        private void ComplexNew()
        {
            // Does nothing in ADDNEW mode. Otherwise it leaves edit mode, rebuilds an empty
            // working row with defaults and shows it.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                return;
            }

            int icComCode = int.Parse(m_dtTable.Rows[0]["ccode"].ToString());
            int iMasterIdx = -1;
            if (m_dtTable.Rows[0]["dealidx"].ToString() != "")
                iMasterIdx = int.Parse(m_dtTable.Rows[0]["dealidx"].ToString());

            ChangeNewMode();

            Nidx = "-1";
            m_iMasterIndex = -1;

            m_dtTable.Rows.Clear();
            // GetNewRow is expected to leave one row at index 0, which the lines below and
            // RefreshData write and read.
            m_dbObject.GetNewRow(m_dtTable);
            
            if (this.chkKeepDate.IsChecked == true)
                m_dtTable.Rows[0]["dealdate"] = dtpDealdate.DateTime;
            else
                m_dtTable.Rows[0]["dealdate"] = System.DateTime.Today;
            m_dtTable.Rows[0]["dealtype"] = 2; // 수금.
            m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
            m_dtTable.Rows[0]["ccode"] = DBNull.Value;
            m_dtTable.Rows[0]["charge_code"] = 0;
            m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
            m_dtTable.Rows[0]["gcode"] = 0;
            m_dtTable.Rows[0]["const_name"] = Properties.Resources.Str00396;

            // Shows the blank row; RefreshData's ADDNEW branch clears the customer, employee and
            // project finders.
            if (!RefreshData())
            {
                this.Close();
                return;
            }

            // Accepting the defaults keeps them from counting as user changes on the new row.
            m_dtTable.Rows[0].AcceptChanges();
        }



        /// <summary>
        /// A successful customer search clears the employee, project and linked deal, reloads the
        /// prior balance and recounts m_dSavedTotal. In ADDNEW mode the amount is set to what is
        /// left: bank amount 100,000 with 60,000 saved proposes 40,000. A failed search only zeroes
        /// the balance fields.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                if (m_bProjectUseYn == true)
                {
                    m_parm_Project.CCode = int.Parse(fbCustomers.Code);
                    fbProject.Parms = m_parm_Project;
                    fbProject.ClearTextAndCode();
                }

                fbEmployees.ClearTextAndCode();

                txtBefore.Text = GetRecvPayPrice(fbCustomers.Code).ToString();

                m_dSavedTotal = 0;
                if (m_dtTable_Complex != null && m_dtTable_Complex.Rows.Count > 0)
                {
                    foreach (DataRow itm in m_dtTable_Complex.Rows)
                    {
                        m_dSavedTotal += GMod.ConvertToDouble(itm["total"]);
                    }
                }
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    txtAmount.Text = (GMod.ConvertToDouble(txtAmt.Text) - m_dSavedTotal).ToString();
                    txtDc.Text = "0";
                }
                txtFee.Text = "0";
                
                DispTotal_Sub();

                m_iMasterIndex = -1;
                txtDealNum.Text = "";
                txtSaleNum.Text = "";
            }
            else
            {
                txtBefore.Text = "0";
                txtPresent.Text = "0";
            }
        }

        /// <summary>
        /// Links a sale or purchase master chosen in SaleFindWindow. The link is refused when
        /// entries already reference that master, except in SALE mode when exactly one exists and
        /// CheckOutYn reports it as zero total with zero points used.
        /// </summary>
        private void btnFindSaleNum_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt;

            SaleFindWindow win = new SaleFindWindow(m_BizMode, -1);
            win.txtDealListNum.Text = txtDealNum.Text;

            if (fbCustomers.Code != "")
                win.fbCustomer.SetTextCode(fbCustomers.Code, fbCustomers.Text);
            win.Owner = this.Owner;
            if (m_iPart == 5 || m_iPart == 6)
                win.m_iPart = m_iPart;
            if (win.ShowDialog() == true)
            {
                if (win.ResultMasterIdx > 0)
                {
                    dt = CheckDataTable(win.ResultMasterIdx).Copy();
                    bool bChk = true;
                    if (dt != null && dt.Rows.Count != 0)
                    {
                        if ((m_BizMode == BizMode.SALE) && dt.Rows.Count == 1 && CheckOutYn(int.Parse(dt.Rows[0]["nidx"].ToString())))
                        {
                            bChk = false;
                        }
                        if (bChk == true)
                        {
                            if (m_BizMode == BizMode.SALE)
                            {
                                MessageBox.Show(Properties.Resources.Str05054, Properties.Resources.Str01055);
                            }
                            else if (m_BizMode == BizMode.BUY)
                            {
                                MessageBox.Show(Properties.Resources.Str05052, Properties.Resources.Str01055);

                            }
                            return;
                        }
                        
                    }
                    ReFreshSaleData(win.ResultMasterIdx);
                }
            }
        }

        /// <summary>
        /// True when the receive row has total 0 and usepoint 0.
        /// </summary>
        private bool CheckOutYn(int _iKey)
        {
            string sSql = string.Empty;
            bool bRtn = false;
            sSql = "";
            sSql = "SELECT COUNT(*) AS cnt FROM";
            sSql += " receive as a";
            sSql += " WHERE";
            sSql += " a.total = 0";
            sSql += " AND a.usepoint = 0";
            sSql += " AND a.nidx = " + _iKey.ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(sSql)) > 0)
                bRtn = true;
            return bRtn;
        }

        /// <summary>
        /// Lists the receive or payment rows whose dealidx already points at the given master.
        /// </summary>
        private DataTable CheckDataTable(int _iKey)
        {
            string strSql = string.Empty;
            strSql = "";
            strSql = "select a.nidx, a.complexnum from ";

            if (m_BizMode == BizMode.SALE)
            {
                strSql += " receive as a";
            }
            else if (m_BizMode == BizMode.BUY)
            {
                strSql += " payment as a";
            }
            strSql += " where";
            strSql += " a.dealidx  = " + _iKey.ToString();
            return GVar.Db.GetDataTable(strSql);
        }

        /// <summary>
        /// Loads the master deal header and fills the deal number, the master index and the
        /// customer from it. When no header matches, the link fields are cleared and m_iMasterIndex
        /// becomes -1.
        /// </summary>
        private bool ReFreshSaleData(int _masterIndex)
        {
            //리스트의 항목을 선택한 후 매출등록 버튼을 클릭하면 거래처, 연관전표번호가 자동으로 셋팅됨
            DataTable dt = null;
            DataRow dr = null;
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            sbSql.Append("select s.*, c.comp_name, c.comp_alias ");
            if (m_BizMode == BizMode.SALE)
                sbSql.Append(" from sale_m as s");
            else
                sbSql.Append(" from buy_m as s");
            sbSql.Append(" inner join customers as c on s.ccode = c.code");
            sbSql.AppendFormat(" where s.midx = {0}", _masterIndex);
            string sql = sbSql.ToString();
            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
                return false;
            if (dt.Rows.Count == 0)
            {
                m_iMasterIndex = -1;
                txtDealNum.Text = "";
                txtSaleNum.Text = "";
                if (txtSaleNum.Text != "")
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, _masterIndex));
                return false;
            }

            dr = dt.Rows[0];
            m_iMasterIndex = _masterIndex;
            txtDealNum.Text = dr["dealnum"].ToString();
            txtSaleNum.Text = dr["midx"].ToString();
            fbCustomers.SetTextCode(dr["ccode"], dr["comp_name"]);
            return true;
        }


        private void btnFindSaleCancel_Click(object sender, RoutedEventArgs e)
        {   
            // -1 is the no-deal value; a lookup without a matching header clears the link fields.
            ReFreshSaleData(-1);        
        }

        private bool CheckChangeDayYn(DateTime _datetime)
        {
            bool bRtn = true;

            if ((!m_bPastDayInputYn) && (_datetime < m_DtToday))
            {
                bRtn = false;
            }
            return bRtn;
        }

        /// <summary>
        /// Returns true for -1 (no deal). It returns false when the master row is missing or its
        /// customer code, compared as text, differs from _ccode.
        /// </summary>
        private bool CheckCustIndex(int _idx, string _ccode)
        {
            bool bRtn = true;
            string sSql = string.Empty;

            if (_idx == -1)
            {
                return true;
            }

            sSql = "select s.ccode";
            if (m_BizMode == BizMode.SALE)
                sSql += " from sale_m as s";
            else
                sSql += " from buy_m as s";

            sSql += string.Format(" where s.midx = {0}", _idx);

            DataRow dr = GVar.Db.GetDataRow(sSql);

            if (dr == null)
                return false;

            if (dr["ccode"].ToString() != _ccode)
                return false;

            return bRtn;
        }

        private void DispTotal_Sub()
        {
            double _tot = 0;

            // The null checks matter because txtAmount_TextChanged can run during
            // InitializeComponent, before every named control field is assigned.
            if (txtAmount != null && txtDc != null && txtPresent != null && txtRemainAmt != null)
            {
                // 당사 계좌복합거래에서 fee차감설정
                string sBankAccountLinkYn = GMod.GetUserConfig("BankAccountLinkUC").GetValue("은행계좌관리_수수료차감", "false");
                // Same fee rule as AssignData. Example: amount 100,000, dc 0 and fee 500 give
                // 99,500 with deduction on and 100,000 with it off.
                if (sBankAccountLinkYn == (false.ToString()))
                {
                    _tot = GMod.ConvertToDouble(txtAmount.Value.ToString()) + GMod.ConvertToDouble(txtDc.Value.ToString());
                }
                else
                {
                    _tot = GMod.ConvertToDouble(txtAmount.Value.ToString()) + GMod.ConvertToDouble(txtDc.Value.ToString()) - GMod.ConvertToDouble(txtFee.Value.ToString());
                }
                DispPresent(_tot);
                // Editing an entry after picking another customer resets m_fOldTot through
                // Set_OldValue, so Get_cur no longer adds the old total to the wrong customer.
                if (m_saveMode == SaveMode.EDIT)
                {
                    if (m_ccode != fbCustomers.Code)
                    {
                        Set_OldValue();
                    }
                }
            }
        }


        /// <summary>
        /// Shows the balance after this entry and the part of the bank amount still unbooked. In
        /// EDIT mode the edited row's saved total is left out so it is not counted twice. Example:
        /// bank 100,000, saved 60,000 including the edited 20,000, and a current total of 25,000
        /// give 100,000 - 25,000 - 40,000 = 35,000.
        /// </summary>
        private void DispPresent(double _tot)
        {
            txtPresent.Text = (double.Parse(txtBefore.Value.ToString()) - _tot).ToString();

            double dSavedTotal = m_dSavedTotal;
            if (m_saveMode == SaveMode.EDIT)
            {
                // Rows.Find needs the primary key that ComplexVirtual sets on nidx; the ?. returns
                // null when no grid table exists yet.
                DataRow slRow = m_dtTable_Complex?.Rows.Find(Nidx);

                if (slRow != null)
                    dSavedTotal -= GMod.ConvertToDouble(slRow["total"]);
            }


            txtRemainAmt.Text = (double.Parse(txtAmt.Value.ToString()) - _tot - dSavedTotal).ToString();
        }

        #endregion Private Functions ----------------------------------------------------------------


        #region 거래일자 계산서 발행 여부에 따른 활성/비활성
        private void dtpTradeDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {

        }

        /// <summary>
        /// Moves the trade date to today; the button is enabled only while chkDealdate is checked.
        /// </summary>
        private void btnToday_Click(object sender, RoutedEventArgs e)
        {
            if (dtpTradeDate.DateTime.ToString() != System.DateTime.Today.ToString("yyyy-MM"))
            {
                this.dtpTradeDate.DateTime = System.DateTime.Today;
            }
        }

        private void btnTomorrow_Click(object sender, RoutedEventArgs e)
        {
            if (dtpTradeDate.DateTime.ToString() != System.DateTime.Today.AddDays(1).ToString("yyyy-MM"))
            {
                this.dtpTradeDate.DateTime = System.DateTime.Today.AddDays(1);
            }
        }
        #endregion 거래일자 계산서 발행 여부에 따른 활성/비활성


        #region 체크박스 유지
        private void chkDealdate_Click(object sender, RoutedEventArgs e)
        {
            // Enables the trade-date controls together with the checkbox, matching the choice
            // AssignData makes between the trade date and the bank date.
            if (this.chkDealdate.IsChecked == true)
            {
                this.dtpTradeDate.IsEnabled = true;
                this.btnToday.IsEnabled = true;
                this.btnTomorrow.IsEnabled = true;
            }
            else
            {
                this.dtpTradeDate.IsEnabled = false;
                this.btnToday.IsEnabled = false;
                this.btnTomorrow.IsEnabled = false;
            }
        }
        #endregion 체크박스 유지

        #region Grid Events

        /// <summary>
        /// Choosing a saved row sets Nidx and loads it for editing. From ADDNEW it goes through
        /// ChangeUpdateMode, which also switches the mode and recounts m_dSavedTotal; in EDIT,
        /// ComplexEdit only reloads the row.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            string name;
            DataRowView row = e.NewItem as DataRowView;
            if (row != null && row.Row["nidx"].ToString() != "")
                name = row.Row["nidx"].ToString();
            else
                name = "";

            if (name == "")
                return;
            this.Nidx = name;
            if (m_saveMode == SaveMode.ADDNEW)
                ChangeUpdateMode();
            else
                ComplexEdit();
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;
            // GetRowKey returns null for negative handles, and an empty key means the row has no
            // saved nidx; both leave the form unchanged.
            string key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
                return;
            if (key == "")
                return;
            this.Nidx = key;
            if (m_saveMode == SaveMode.ADDNEW)
                ChangeUpdateMode();
            else
                ComplexEdit();
        }

        #endregion

        #region :: 중복입력 거래목록 ::

        private void btnComplexNew_Click(object sender, RoutedEventArgs e)
        {
            ComplexNew();
        }

        /// <summary>
        /// Needs a non-empty grid and no issued tax invoice. A delete that empties the grid nulls
        /// m_dtTable_Complex, and ComplexNew then returns the form to a blank new entry.
        /// </summary>
        private void btnComplexDelete_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Complex == null)
            {
                MessageBox.Show(Properties.Resources.Str06170, Properties.Resources.Str01055);
                return;
            }

            if (m_dtTable_Complex.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str06169, Properties.Resources.Str01055);
                return;
            }

            if (m_ReceiveTaxType == ReceiveTaxType.ISSUED)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06168, "");
                return;
            }

            bool saved = DataDelete(dataGrid1.View.FocusedRowHandle);

            if(saved)
            {
                this.bSaved = true;
            }

            if (m_dtTable_Complex == null)
            {
                ComplexNew();
            }
        }

        /// <summary>
        /// Saves the entry on the form. It refuses an issued tax invoice, a missing customer or an
        /// amount above what is left, then assigns, validates, writes, posts and refreshes the
        /// grid. It then either prepares the next entry for the remaining amount or closes the
        /// dialog.
        /// </summary>
        private void btnComplexSave_Click(object sender, RoutedEventArgs e)
        {
            if (m_ReceiveTaxType == ReceiveTaxType.ISSUED)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06172, "");
                return;
            }

            if (string.IsNullOrEmpty(fbCustomers.Code))
            {
                MjLib.MsgBox.ShowInformation("거래처를 선택해 주십시오.", "");
                return;
            }

            double dAmt = GMod.ConvertToDouble(txtAmt.Text);

            double dAmountValue = GMod.ConvertToDouble(txtAmount.Text);
            double dDcValue = GMod.ConvertToDouble(txtDc.Text);
            double dSaveValue = dAmountValue + dDcValue;

            double dOldTotal = 0;

            if (m_saveMode == SaveMode.EDIT)
                dOldTotal = GMod.ConvertToDouble(m_dtTable.Rows[0]["total"]);

            // In EDIT mode the row's own old total is freed first. Example: bank 100,000, saved
            // 70,000 including the edited 30,000, give 60,000 left, so 65,000 is refused and
            // 60,000 is accepted.
            double dRemainAmt = dAmt - (m_dSavedTotal - dOldTotal);

            if (dSaveValue > dRemainAmt)
            {
                MsgBox.ShowInformation(m_BizMode == BizMode.SALE ? string.Format("입금액({0:N0}원)이 남은 차액({1:N0}원)을 초과할 수 없습니다.", dSaveValue, dRemainAmt)
                        : string.Format("출금액({0:N0}원)이 남은 차액({1:N0}원)을 초과할 수 없습니다.", dSaveValue, dRemainAmt), "");

                txtAmount.Focus();
                return;
            }

            // AssignData must run before IsValid, because IsValid reads the dates and customers
            // from the rows AssignData builds.
            if (!AssignData())
                return;

            if (!IsValid())
                return;

            // The change log for an edit is written before the update.
            if (m_saveMode == SaveMode.EDIT)
                m_dbObject.WriteLog(m_dtTable, m_BizMode, 0,-1,0,DataInputPath.BASIC);

            bool succ = false;
            int ib = 0;

            DataTable dtSavedTable = m_dtTable.Clone();

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    foreach (System.Data.DataRow row in m_dtTable.Rows)
                    {
                        // 은행마감 계좌바뀌는 교차시 재입력 에러났던 부분 해결
                        dtSavedTable.Clear();

                        // ib walks the bank log rows in step with the working rows, which
                        // AssignData built one per bank log row in the same order.
                        succ = DbInsert(row, m_dtTable_BankLog.Rows[ib]["code"].ToString());

                        if (!succ)
                        {
                            MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                            return;
                        }

                        ib++;
                    }

                    break;

                case SaveMode.EDIT:
                    succ = DbUpdate();
                    break;
            }

            if (!succ)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Save_After posts the accounts before the caller is notified and the grid row is
            // fetched.
            Save_After();

            this.bSaved = true;

            if (this.CallerHandler != null)
                this.CallerHandler(Nidx, m_saveMode);

            RefreshSheetRow();

            m_dtTable.Rows[0].AcceptChanges();

            // 남은 입력 가능 금액 재계산
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // A new entry adds its total to the running sum; after an edit the sum is
                // recounted from the grid, which RefreshSheetRow has just updated.
                foreach (DataRow itm in m_dtTable.Rows)
                {
                    this.m_dSavedTotal += GMod.ConvertToDouble(itm["total"]);
                }
            }
            else
            {
                this.m_dSavedTotal = 0;
                if (m_dtTable_Complex != null)
                {
                    foreach (DataRow itm in m_dtTable_Complex.Rows)
                    {
                        this.m_dSavedTotal += GMod.ConvertToDouble(itm["total"]);
                    }
                }
            }

            //겹치는 부분 무시하고 중복입력 2개 나올 수 있게
            txtAmount.Text = (GMod.ConvertToDouble(txtAmt.Text) - m_dSavedTotal).ToString();

            txtDc.Text = "0";
            txtFee.Text = "0";
            txtSaleNum.Text = string.Empty;
            txtDealNum.Text = string.Empty;
            m_iMasterIndex = -1;

            DispTotal_Sub();

            SetTotalDisPlay();
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);

            // 저장하고도 남는 금액이 있으면 창을 닫지 않고 새로운 거래를 입력한다.
            double remainAmt = dAmt - m_dSavedTotal;

            // Example: bank 100,000 with 100,000 now saved gives 0 and the dialog closes with
            // true; 60,000 saved leaves 40,000 and the form stays open.
            if (Math.Abs(remainAmt) > 0)
            {
                // ComplexNew returns at once in ADDNEW mode, so after a new entry only the fields
                // set below change; after an edit it returns to new-entry mode first.
                this.ComplexNew();

                txtAmount.Text      = remainAmt.ToString();
                txtDc.Text          = "0";
                txtRemarks.Text     = string.Empty;

                m_dtTable.Rows[0].AcceptChanges();

                DispTotal_Sub();

                this.fbCustomers.Focus();
            }
            else
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Each edit of the amount recomputes the balance after the entry and the remaining amount.
        /// </summary>
        private void txtAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            DispTotal_Sub();
        }

        private void chkKeepDate_Click(object sender, RoutedEventArgs e)
        {
            // The choice is stored in the form settings, then applied to the current working row
            // when one exists.
            m_cfgForm.SetValue("chkKeepDate", chkKeepDate.IsChecked.ToString());

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                return;

            if (this.chkKeepDate.IsChecked == true)
                m_dtTable.Rows[0]["dealdate"] = dtpDealdate.DateTime;
            else
                m_dtTable.Rows[0]["dealdate"] = System.DateTime.Today;
        }
        #endregion

        #region :: Function ::

        /// <summary>
        /// Returns to new-entry mode: swaps the title text back and unlocks the customer finder.
        /// </summary>
        private void ChangeNewMode()
        {
            if (m_saveMode == SaveMode.ADDNEW)
                return;

            m_saveMode = SaveMode.ADDNEW;
            this.Title = this.Title.Replace(Properties.Resources.Str06197, Properties.Resources.Str06198);
            fbCustomers.IsEnabled = true;
        }

        /// <summary>
        /// Runs after a successful write. An edit that changed the customer adds m_Total back to
        /// the previous customer's balance (and office balance); a new entry reloads the users-type
        /// list. Accounts are posted in every case.
        /// </summary>
        private void Save_After()
        {
            if (m_saveMode == SaveMode.EDIT && m_ccode != fbCustomers.Code)
            {
                // 거래처가 바뀐 경우 이전 거래처 잔액 복원
                if (m_Total != 0)
                {
                    // A failed balance restore only shows a message; the save itself is not
                    // undone.
                    if (!Before_Customers_Update())
                        MessageBox.Show(Properties.Resources.Str06184);

                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (m_BizMode == BizMode.BUY)
                        {
                            OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(m_ccode), m_iOcode, "arrear", m_Total);
                        }
                        else if (m_BizMode == BizMode.SALE)
                        {
                            OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(m_ccode), m_iOcode, "recvbl", m_Total);
                        }
                    }
                }
            }
            else if (m_saveMode == SaveMode.ADDNEW)
            {
                Modules.FillComboBoxUtil.Fill(cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), Modules.FillComboBoxUtil.TopItemType.NONE);
            }

            m_dbObject.SetAccount(GVar.Db, m_dtTable, m_BizMode, m_saveMode, -1, false, false);
        }

        /// <summary>
        /// Fetches the just-saved row joined with its deal-type name, customer, project and bank
        /// link, filtered by Nidx and the session link number. The link type in the join is the
        /// BizMode value plus 10. A new entry is appended to the grid and selected; an edit
        /// overwrites the matching grid row, creating the table first if needed.
        /// </summary>
        private void RefreshSheetRow()
        {
            string sql = string.Empty;

            #region 주요 컬럼 Select Query
            sql = "";
            sql = " select a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.fee, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno, a.ocode ";
            sql += " , dealnum_recv, c.comp_name ";
            sql += " , bl.nidx, bl.linktype, bl.linkcode, bl.data_created, bl.data_creator ";       // idpk ==> data_creator
            sql += " , ct.const_name as const_name ";               // 현장명

            sql += " from " + MainTable + " AS a ";

            sql += " inner JOIN " + GMod.GetTransTable("code_dictionary") + " b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";

            sql += " inner join customers AS c ON a.ccode = c.code ";

            sql += " inner join bank_log_link AS bl ON a.nidx = bl.linkcode AND bl.linktype = " + ((int)m_BizMode + 10).ToString();

            sql += " LEFT JOIN constrt ct ON a.gcode = ct.code ";           // 현장명
            #endregion

            #region 조건문 Where Query
            sql += " where ";
            sql += " a.nidx = " + Nidx;
            sql += " AND bl.nidx = " + m_sComplexNum;//17.2.23 bl.nidx <=> bl.code

            #endregion


            #region 기타 Query
            sql += " order by a.nidx, a.dealdate, a.dealtype ";
            #endregion

            DataRow dr = GVar.Db.GetDataRow(sql);

            if (dr == null)
                return;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    if (m_dtTable_Complex == null)
                        ComplexVirtual();

                    m_dtTable_Complex.ImportRow(dr);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable_Complex.Rows.Count - 1);
                    break;

                case SaveMode.EDIT:
                    if (m_dtTable_Complex == null)
                    {
                        ComplexVirtual();

                        m_dtTable_Complex.ImportRow(dr);
                        dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable_Complex.Rows.Count - 1);
                    }
                    else
                        GVar.Db.DataRowOverwrite(dr, m_dtTable_Complex);
                    break;
            }
        }

        /// <summary>
        /// Creates the empty grid table by asking for nidx -1, which gives the same columns as
        /// RefreshSheetRow. The primary key on nidx is needed by Rows.Find in DispPresent; an older
        /// table is disposed first.
        /// </summary>
        private void ComplexVirtual()
        {
            string sql = string.Empty;

            #region 주요 컬럼 Select Query
            sql = "";
            sql = " SELECT a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.fee, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno, a.ocode ";
            sql += " , dealnum_recv, c.comp_name";
            sql += " , bl.nidx, bl.linktype, bl.linkcode, bl.data_created, bl.data_creator ";       // idpk ==> data_creator
            sql += " , ct.const_name as const_name ";               // 현장명


            sql += " FROM " + MainTable + " AS a ";
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";
            sql += " INNER JOIN " + "customers" + " AS c ON a.ccode = c.code ";

            sql += " INNER JOIN " + "bank_log_link" + " AS bl ON a.nidx = bl.linkcode AND bl.linktype IN (10, 11) ";     // 17.2.22 수정: nidx가 등록시 수정시 다를 수 있다는 문제.

            sql += " LEFT JOIN constrt ct ON a.gcode = ct.code ";           // 현장명
            #endregion

            #region 조건문 Where Query

            sql += " WHERE ";
            sql += " a.nidx = -1";

            #endregion


            #region 기타 Query
            sql += " ORDER BY a.nidx, a.dealdate, a.dealtype ";
            #endregion

            if (m_dtTable_Complex != null)
                m_dtTable_Complex.Dispose();

            m_dtTable_Complex = (DataTable)GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Complex, "nidx");
            this.dataGrid1.ItemsSource = m_dtTable_Complex;
        }

        /// <summary>
        /// Re-enables the deal buttons. New and delete are enabled only once the grid has entries,
        /// and the customer finder stays enabled while there is no linked deal or nothing is saved
        /// yet.
        /// </summary>
        private void SetTotalDisPlay()
        {
            btnFindSaleNum.IsEnabled = true;
            btnFindSaleCancel.IsEnabled = true;

            bool bSaved = m_dtTable_Complex != null && m_dtTable_Complex.Rows.Count > 0;
            btnComplexNew.IsEnabled = bSaved;
            btnComplexDelete.IsEnabled = bSaved;

            bool bCanCustomerSelect = m_iMasterIndex == -1;
            bool bCanCustomerSelect2 = !bSaved;

            fbCustomers.IsEnabled = bCanCustomerSelect || bCanCustomerSelect2;
        }

        private string GetRowKey(int _rowHandle)
        {
            // Negative row handles, which DevExpress uses for group and invalid rows, give no key.
            if (_rowHandle < 0)
                return null;

            DataRowView row = dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (row == null)
                return null;
            return row.Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// Adds the deleted entry's total back to the customer balance of the current mode.
        /// Assigning data_updated to itself names that column without changing its value. An update
        /// that touches no row returns false.
        /// </summary>
        private bool Before_Customers_Update_Complex(int _ccode, double _total)
        {
            string query = string.Empty;
            if (m_BizMode == BizMode.BUY)
            {
                query = "UPDATE customers SET "
                        + " cur_arrear = cur_arrear + " + _total.ToString()
                        + " , data_updated = data_updated"
                        + " where code = " + _ccode.ToString();
            }
            else if (m_BizMode == BizMode.SALE)
            {
                query = "UPDATE customers SET "
                        + " cur_recvbl = cur_recvbl + " + _total.ToString()
                        + " , data_updated = data_updated"
                        + " where code = " + _ccode.ToString();
            }

            if (query != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(query) <= 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the point difference to cur_pt, then lets the shop addon resynchronise the shop's
        /// point value.
        /// </summary>
        private bool Before_Customers_CurnPoint(int _ccode, double _dAddpt)
        {
            string query = string.Empty;
            query = "UPDATE customers SET "
                                       + "   cur_pt  = cur_pt  + " + _dAddpt.ToString()
                                       + " , data_updated = data_updated"
                                       + " where code = " + _ccode.ToString();
            if (query != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(query) <= 0)
                    return false;

                if (GVar.ConfigDB.AddonShopManage)
                {
                    CustomerShopTable.SetShopCurPoint(GVar.Db, _ccode.ToString());
                }
            }
            return true;
        }


        /// <summary>
        /// Works on the previous customer (m_ccode) and the loaded total (m_Total), not on the
        /// customer now selected.
        /// </summary>
        private bool Before_Customers_Update()
        {
            string query = string.Empty;
            if (m_BizMode == BizMode.BUY)
            {
                query = "UPDATE customers SET "
                        + " cur_arrear = cur_arrear + " + m_Total.ToString()
                        + " , data_updated = data_updated"
                        + " where code = " + m_ccode;
            }
            else if (m_BizMode == BizMode.SALE)
            {
                query = "UPDATE customers SET "
                        + " cur_recvbl = cur_recvbl + " + m_Total.ToString()
                        + " , data_updated = data_updated"
                        + " where code = " + m_ccode;
            }

            if (query != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(query) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        // 거래이력 모두 삭제 => 거래연결번호 삭제로 변경
        private void DeleteComplexNum()
        {
            // Removes the session link number from every row of this office that carries it, once
            // the grid has no entries left.
            string sql = string.Empty;

            sql = "";
            if (m_BizMode == BizMode.SALE)
                sql = " update receive set";
            else
                sql = " update payment set";

            sql += " complexnum = '' ";
            sql += " where ";
            sql += " complexnum = '" + m_sComplexNum + "'";
            sql += " and ocode = " + m_iOcode.ToString();

            GVar.Db.ExecuteNonQuery(sql);

        }

        /// <summary>
        /// Shows Rows[0] of the working table. In EDIT mode it sets the customer, employee and
        /// project and remembers m_ccode; in ADDNEW it clears them. It then loads amounts, balance,
        /// remarks, the linked deal and the tax-invoice lock. total and oldtot must hold numbers,
        /// since double.Parse throws on an empty value.
        /// </summary>
        private bool RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];

            #region 기본정보(상단)
            this.dtpDealdate.EditValue = GMod.ConvertToDateTime(dr["dealdate"]);

            if (m_saveMode != SaveMode.ADDNEW)
            {
                fbCustomers.SetTextCode(dr["ccode"].ToString(), dr[m_iPart == 10 ? "comp_name" : "comp_name"].ToString());
                m_ccode = dr["ccode"].ToString();
                
                if (m_bProjectUseYn == true)
                {
                    m_parm_Project.CCode = int.Parse(m_ccode);
                    fbProject.Parms = m_parm_Project;
                }

                fbEmployees.SetTextCode(dr["charge_code"].ToString(), dr["charge_name"].ToString());
                fbProject.SetTextCode(dr["gcode"].ToString(), dr["const_name"].ToString());
                grbDeal.Header = Properties.Resources.Str03193 + Properties.Resources.Str04013; // 거래입력 - 수정하기
            }
            else
            {
                fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                m_ccode = string.Empty;
                fbEmployees.ClearTextAndCode();
                fbProject.ClearTextAndCode();
                grbDeal.Header = Properties.Resources.Str03193 + Properties.Resources.Str04012; // 거래입력 - 등록하기
            }

            #endregion

            #region 금액계산(좌측중앙)
            txtAmount.Text      = dr["amount"].ToString();
            txtDc.Text          = dr["dc"].ToString();
            m_Total             = double.Parse(dr["total"].ToString());
            m_fOldTot           = double.Parse(dr["oldtot"].ToString());
            cmbUsersType.Text   = dr["userstype"].ToString();

            switch (m_BizMode)
            {
                case BizMode.BUY:
                    this.txtPresent.Text = dr["cur_arrear"].ToString();
                    break;
                case BizMode.SALE:
                    this.txtPresent.Text = dr["cur_recvbl"].ToString();
                    break;
            }
            #endregion

            txtRemarks.Text     = dr["remarks"].ToString();

            #region 거래 설정(하단)
            txtSaleNum.Text     = dr["dealidx"].ToString();
            txtFee.Text         = dr["fee"].ToString();
          
            // An empty dealidx means no linked deal. A linked one locks the find button, and only
            // the cancel button can drop the link.
            if (dr["dealidx"].ToString() == "")
            {
                m_iMasterIndex              = -1;
                this.btnFindSaleNum.IsEnabled     = true;
                this.btnFindSaleCancel.IsEnabled  = true;
            }
            else
            {
                this.btnFindSaleNum.IsEnabled     = false;
                this.btnFindSaleCancel.IsEnabled  = true;
                m_iMasterIndex                    = int.Parse(dr["dealidx"].ToString());
            }


            // The tax-invoice lock is set only for sales in edit mode. Otherwise it is cleared.
            if (m_BizMode == BizMode.SALE && m_saveMode == SaveMode.EDIT)
            {
                // A non-empty tax number on an edited sale blocks saving and deleting through
                // m_ReceiveTaxType.
                if (dr["taxno"].ToString() != "")
                {
                    m_ReceiveTaxType = ReceiveTaxType.ISSUED;
                }
                else
                {
                    m_ReceiveTaxType = ReceiveTaxType.NONE;
                }
            }
            else
            {
                m_ReceiveTaxType = ReceiveTaxType.NONE;
            }

            #endregion

            return true;


        }

        /// <summary>
        /// Inserts a bank_log_link row for the saved entry and returns the link number, or -1 when
        /// the key is empty or a statement fails. The first call takes MAX(nidx)+1 (1 on an empty
        /// table; 42 when the maximum is 41). Later calls reuse m_sComplexNum, so all entries of
        /// the session share one nidx with different linkcode values.
        /// </summary>
        private int InsertBankLogLink(string _nidx, int _linktype)
        {
            int iRtn = -1;

            if (string.IsNullOrEmpty(_nidx))
                return iRtn;

            string sSql = string.Empty;

            #region 중복입력 시 은행거래내역 고유번호가 동일하게 나오지 않는 문제.(17.2.23)

            if (string.IsNullOrEmpty(m_sComplexNum))
            {
                sSql = "SELECT IFNULL(MAX(nidx), 0) + 1 FROM bank_log_link";

                string result = GVar.Db.ExecuteScalar(sSql);
                if (string.IsNullOrEmpty(result))
                    return iRtn;

                iRtn = GMod.ConvertToInt(result);
            }
            else
            {
                iRtn = GMod.ConvertToInt(m_sComplexNum);
            }

            // 은행거래연결 고유번호 리턴
            sSql = "INSERT INTO bank_log_link (nidx, linktype, linkcode, data_created, data_creator) VALUES ( ";
            // The link row stores the part as linktype, the entry key as linkcode and the database
            // clock as creation time.
            sSql += iRtn.ToString()
                + ", "
                + _linktype.ToString()
                + ", " + _nidx
                + ", "
                + " NOW(), "
                + GVar.LoginUser.UserCode.ToString()
                + ") ";
       
            #endregion


            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                return -1;

            return iRtn;
        }


        /// <summary>
        /// Switches to EDIT and loads the row for Nidx, closing the window if loading fails. The
        /// title is swapped and m_dSavedTotal is recounted from the grid, which the
        /// remaining-amount checks rely on.
        /// </summary>
        private void ChangeUpdateMode()
        {
            m_dtTable = null;
            m_saveMode = SaveMode.EDIT;

            if (!LoadDataTable(Nidx))
            {
                this.Close();
                return;
            }

            this.Title = this.Title.Replace(Properties.Resources.Str06198, Properties.Resources.Str06197);

            if (!RefreshData())
            {
                this.Close();
                return;
            }

            m_dSavedTotal = 0;
            if (m_dtTable_Complex != null)
            {
                foreach (DataRow itm in m_dtTable_Complex.Rows)
                {
                    this.m_dSavedTotal += GMod.ConvertToDouble(itm["total"]);
                }
            }

            GetRecvPayPrice(fbCustomers.Code);
        }

        /// <summary>
        /// Loads another row while already in EDIT mode, leaving the title and m_dSavedTotal
        /// unchanged.
        /// </summary>
        private void ComplexEdit()
        {
            m_dtTable = null;
            if (!LoadDataTable(Nidx))
            {
                this.Close();
                return;
            }

            if (!RefreshData())
            {
                this.Close();
                return;
            }

            GetRecvPayPrice(fbCustomers.Code);
        }

        /// <summary>
        /// 데이터베이스에 업데이트한다.
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate()
        {
            // The updater fields are set before the first working row is written through the
            // database object.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow_Biz(m_dtTable.Rows[0], true, m_BizMode);
        }

        /// <summary>
        /// Previews the customer's balance after this entry. A new entry subtracts it; an edit
        /// first adds back m_fOldTot. Example: receivable 200,000, old total 51,500 and new total
        /// 60,000 give 191,500. It returns "0" when no customer matches.
        /// </summary>
        private string Get_cur(string _ccode)
        {
            string sql;
            double cur = 0;
            sql = " SELECT cur_arrear, cur_recvbl FROM customers ";
            sql += " WHERE code = " + int.Parse(_ccode).ToString();

            DataTable dt = (DataTable)GVar.Db.GetDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                double dOldfee = 0;
                // 당사 계좌복합거래에서 fee차감설정
                string sBankAccountLinkYn = GMod.GetUserConfig("BankAccountLinkUC").GetValue("은행계좌관리_수수료차감", "false");
                if (sBankAccountLinkYn == (false.ToString()))
                {
                    dOldfee = GMod.ConvertToDouble(txtAmount.Text) + GMod.ConvertToDouble(txtDc.Text);
                }
                else
                {
                    dOldfee = GMod.ConvertToDouble(txtAmount.Text) + GMod.ConvertToDouble(txtDc.Text) - GMod.ConvertToDouble(txtFee.Text);
                }

                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        switch (m_BizMode)
                        {
                            case BizMode.BUY:
                                cur = double.Parse(dr["cur_arrear"].ToString()) - dOldfee;
                                break;
                            case BizMode.SALE:
                                cur = double.Parse(dr["cur_recvbl"].ToString()) - dOldfee;
                                break;
                        }
                        break;
                    case SaveMode.EDIT:
                        switch (m_BizMode)
                        {
                            case BizMode.BUY:       //구매
                                cur = double.Parse(dr["cur_arrear"].ToString()) + m_fOldTot - dOldfee;
                                break;
                            case BizMode.SALE:		//매출
                                cur = double.Parse(dr["cur_recvbl"].ToString()) + m_fOldTot - dOldfee;
                                break;
                        }
                        break;
                }
            }

            return cur.ToString();
        }

        /// <summary>
        /// Called only when the selected customer differs from m_ccode, so in that path m_fOldTot
        /// always ends as 0 and the old total is not credited to the new customer.
        /// </summary>
        private void Set_OldValue()
        {
            string sql;
            string ccode;
            ccode = fbCustomers.Code;

            sql = " select amount + dc + usepoint as oldtot, usepoint - `savepoint` as oldpoint from  " + MainTable;
            sql += " WHERE nidx = " + int.Parse(Nidx).ToString();

            DataTable dt = (DataTable)GVar.Db.GetDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (m_saveMode == SaveMode.EDIT)
                {
                    if (m_ccode == ccode)
                        m_fOldTot = double.Parse(dr["oldtot"].ToString());
                    else
                        m_fOldTot = 0;
                }
                else
                    m_fOldTot = 0;

            }
            else
                m_fOldTot = 0;
        }

        #endregion
    }
}
