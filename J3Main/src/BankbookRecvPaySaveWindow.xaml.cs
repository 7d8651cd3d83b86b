/*
 * Turns one or more selected bank_log entries into receive, payment or cash-book rows and, in the
 * usual mode, stamps each bank_log entry with the key of the row it produced. The constructor's
 * part number picks the target table and the business mode. Window_Loaded reads the bank_log rows
 * named in m_sCodes into m_dtTable_BankLog and the target table's column layout into m_dtTable. On
 * save, AssignData builds one m_dtTable row per bank_log row from the form fields, IsValid checks
 * dates, the linked slip's customer and the project, and DbInsert writes each row and updates
 * bank_log. Rows of the two tables are paired by position, so their order must match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using MjLib;
using MsgBox = System.Windows.MessageBox;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;


namespace J3Main
{
    /// <summary>
    /// BankbookRecvPaySaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BankbookRecvPaySaveWindow : Window
    {
        #region Constants

        private const int CODE_MAX_LENGTH = 4;

        #endregion

        #region Member Variables

        /// <summary>
        /// Receive/payment table object, created for every part except 2; it stays null in
        /// cash-book mode.
        /// </summary>
        private J3Main.DbObject.RecvPayTable m_dbObject;
        /// <summary>
        /// Cash-book table object, created only when m_iPart is 2.
        /// </summary>
        private J3Main.DbObject.CashBookTable m_dbObject2;
        /// <summary>
        /// Target-table rows to insert. LoadDataTable loads it once to get the columns, then
        /// AssignData refills it with one row per bank_log row, in bank_log order.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        /// <summary>
        /// Bank_log rows named by m_sCodes, with an amount column and, when m_multy is non-zero,
        /// linkccode and cg. btnSave_Click pairs row i here with row i of m_dtTable.
        /// </summary>
        private System.Data.DataTable m_dtTable_BankLog;
        /// <summary>
        /// Receive row picked in btnFindSaleNum_Click that has zero total and zero usepoint.
        /// DeleteReceive removes it after a successful sale save. It stays null when no such row
        /// was picked.
        /// </summary>
        private System.Data.DataTable m_dtTable_Out;
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Mode number from the caller: 0 purchase, 1 sale, 2 cash book, 5 purchase return, 6 sale
        /// return. DbInsert writes it to bank_log as linktype.
        /// </summary>
        private int m_iPart;

        /// <summary>
        /// BUY for parts 0 and 5 and SALE for parts 1 and 6. The constructor does not assign it for
        /// part 2.
        /// </summary>
        private BizMode m_BizMode;
        /// <summary>
        /// Result of the past-day permission check in SetToDay. While it is false, CheckChangeDayYn
        /// rejects dates before m_DtToday.
        /// </summary>
        private bool m_bPastDayInputYn;
        /// <summary>
        /// Today's date from the database server, or the local clock if that query returns no
        /// table.
        /// </summary>
        private System.DateTime m_DtToday;
        /// <summary>
        /// Comma-separated bank_log codes to register. They only reach SQL through SafeCodeList.
        /// </summary>
        public string m_sCodes = "";
        /// <summary>
        /// midx of the sale_m or buy_m slip linked through btnFindSaleNum_Click. It is 0 before any
        /// pick and -1 after a customer change or a cancel. Only values above 0 trigger the
        /// customer check in CheckCustIndex and receipt issuing in DbInsert.
        /// </summary>
        private int m_iMasterIndex;
        /// <summary>
        /// Point type of the current customer from PointEditTable.GetPointType, or 0 when the point
        /// addon is off. AssignData computes points only when it equals 1.
        /// </summary>
        private int m_iPointIndex;
        /// <summary>
        /// 0 is normal entry. 1 only writes link rows mapping each bank_log gubun to the chosen
        /// customer. 2 takes customers from m_iDatatable and saves as soon as the window loads. Any
        /// non-zero value also adds linkccode and cg to the bank_log query.
        /// </summary>
        private int m_multy;
        /// <summary>
        /// Caller rows carrying code and linkccode columns. They are read only when m_multy is 2 in
        /// parts 0 and 1.
        /// </summary>
        private System.Data.DataTable m_iDatatable;
        private bool m_bProjectUseYn;
        /// <summary>
        /// Project finder parameters, shared across calls; fbCustomers_AfterFind writes the chosen
        /// customer into CCode and reassigns them.
        /// </summary>
        private ProjectFindWindow.Params m_parm_Project;
        /// <summary>
        /// Section code of the chosen cash-book account, loaded in btnSave_Click before AssignData.
        /// "0" books the amount as income; any other value books it as outlay.
        /// </summary>
        private string m_sCashBookAcntSection;
        /// <summary>
        /// Assigned only for the two DbUser names checked in the constructor. btnSave_Click uses it
        /// under the same name check, so the two checks must stay in step.
        /// </summary>
        private J3Main.BaseClasses.modAmaranth10 m_ModAmaranth10;
        /// <summary>
        /// Target table name used by LoadDataTable: payment, receive or cashbook. It stays empty
        /// for part numbers the switch does not list.
        /// </summary>
        private string MainTable = string.Empty;
        private enum ReceiveTaxType
        {
            NONE,
            ISSUED
        }

        #endregion

        #region Event Handlers (or Delegates)

        public SaveWindowDelegate CallerHandler { private get; set; }
        public SaveWindowDelegate DeleteHandler { private get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the caller's part, codes, multi mode and row table. It then sets the target
        /// table, business mode, search label and customer finder parameters for each part; part 2
        /// leaves the customer finder untouched.
        /// </summary>
        public BankbookRecvPaySaveWindow(int _iPart, string sCodes, int Multy = 0, DataTable _iDatatable = null)
        {
            this.InitializeComponent();
            this.m_sCodes = sCodes;
            this.m_iPart = _iPart;
            this.m_multy = Multy;
            this.m_iDatatable = _iDatatable;

            switch (this.m_iPart)
            {
                case 0: //매입
                    MainTable = "payment";
                    this.m_BizMode = BizMode.BUY;
                    this.labFindSale.Content = J3Main.Properties.Resources.Str05034;
                    // The customer finder is limited to the login office and the business mode;
                    // parts 1, 5 and 6 repeat the same setup.
                    CustomersFindWindow.Params findBuyCust = new CustomersFindWindow.Params("");
                    findBuyCust.Ocode = GVar.LoginUser.OfficeCode;
                    findBuyCust.BizMode = this.m_BizMode;
                    fbCustomers.Parms = findBuyCust;
                    break;
                case 1: //매출
                    MainTable = "receive";
                    this.m_BizMode = BizMode.SALE;
                    this.labFindSale.Content = J3Main.Properties.Resources.Str01514;
                    CustomersFindWindow.Params findSaleCust = new CustomersFindWindow.Params("");

                    findSaleCust.Ocode = GVar.LoginUser.OfficeCode;
                    findSaleCust.BizMode = this.m_BizMode;

                    fbCustomers.Parms = findSaleCust;
                    break;
                case 2: //현금장부
                    MainTable = "cashbook";
                    break;
                case 6: //매출반품
                    MainTable = "receive";
                    this.m_BizMode = BizMode.SALE;
                    this.labFindSale.Content = J3Main.Properties.Resources.Str10128;
                    CustomersFindWindow.Params findSaleReturnCust = new CustomersFindWindow.Params("");

                    findSaleReturnCust.Ocode = GVar.LoginUser.OfficeCode;
                    findSaleReturnCust.BizMode = this.m_BizMode;

                    fbCustomers.Parms = findSaleReturnCust;
                    break;
                case 5: //매입반품
                    MainTable = "payment";
                    this.m_BizMode = BizMode.BUY;
                    this.labFindSale.Content = "매입반품검색";
                    CustomersFindWindow.Params findBuyReturnCust = new CustomersFindWindow.Params("");
                    findBuyReturnCust.Ocode = GVar.LoginUser.OfficeCode;
                    findBuyReturnCust.BizMode = this.m_BizMode;
                    fbCustomers.Parms = findBuyReturnCust;
                    break;
            }

            // Exactly one of the two table objects is created, matching the part, so code using
            // m_dbObject must first rule out part 2.
            if (m_iPart == 2)
            {
                this.m_dbObject2 = new CashBookTable(GVar.Db);
            }
            else
            {
                m_dbObject = new RecvPayTable(GVar.Db);
            }

            // The form config is keyed by the class name, and the grid config hangs off that
            // config's ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            if (GVar.Db.DbUser == "userdb_a" || GVar.Db.DbUser == "userdb_b")
            {
                m_ModAmaranth10 = modAmaranth10.Instance;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The order matters. SetToDay sets m_DtToday and the permission flag before any validation
        /// runs. LoadBankLogData fills txtAmount and the bank rows. LoadDataTable supplies the
        /// columns AssignData writes into. If either load fails, the window closes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            #region 초기 컨트롤 설정

            // Every amount box uses the decimal count from the database config.
            txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtDc.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtPresent.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtBefore.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            // The users-type combo is filled for the current business mode; AssignData later
            // stores its visible text.
            FillComboBoxUtil.Fill(this.cmbUsersType,
                 J3Main.DbObject.RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode),
                 FillComboBoxUtil.TopItemType.NONE,
                 null);
            #endregion

            SetToDay();

            if (!LoadBankLogData())
            {
                this.Close();
                return;
            }
            // The -1 key is used here only to obtain the target table's columns; AssignData clears
            // whatever rows come back before adding its own.
            if (!LoadDataTable("-1"))
            {
                this.Close();
                return;
            }

            // Purchase and sale parts show the customer, employee and slip panels, with labels
            // from resources that differ by direction. Cash book shows its account finder instead.
            switch (m_iPart)
            {
                case 0:   //매입
                case 5:   //매입반품
                    dpCustomer.Visibility = Visibility.Visible;
                    dpEmployees.Visibility = Visibility.Visible;
                    dpSaleNum.Visibility = Visibility.Visible;
                    dpCasBookAcnt.Visibility = Visibility.Collapsed;
                    dpUsersType.Visibility = Visibility.Visible;

                    lblRemarks.Content = J3Main.Properties.Resources.Str00280;
                    lblAmount.Content = J3Main.Properties.Resources.Str08006;
                    lblPresent.Content = J3Main.Properties.Resources.Str08008;
                    lblDc.Content = J3Main.Properties.Resources.Str06181;
                    lblBefore.Content = J3Main.Properties.Resources.Str08002;
                    break;
                case 1:   //매출 				
                case 6:   //매출반품
                    dpCustomer.Visibility = Visibility.Visible;
                    dpEmployees.Visibility = Visibility.Visible;
                    dpSaleNum.Visibility = Visibility.Visible;
                    dpCasBookAcnt.Visibility = Visibility.Collapsed;
                    dpUsersType.Visibility = Visibility.Visible;

                    lblRemarks.Content = J3Main.Properties.Resources.Str00280;
                    lblAmount.Content = J3Main.Properties.Resources.Str00051;
                    lblPresent.Content = J3Main.Properties.Resources.Str03198;
                    lblDc.Content = J3Main.Properties.Resources.Str00073;
                    lblBefore.Content = J3Main.Properties.Resources.Str00095;
                    break;
                // Cash book hides every amount panel, because AssignData takes its amount straight
                // from each bank_log row's save and pay.
                case 2:   //현금장부
                    dpCustomer.Visibility = Visibility.Collapsed;
                    dpEmployees.Visibility = Visibility.Collapsed;
                    dpSaleNum.Visibility = Visibility.Collapsed;
                    dpCasBookAcnt.Visibility = Visibility.Visible;

                    lblRemarks.Content = J3Main.Properties.Resources.Str01508;

                    dpAmount.Visibility = Visibility.Collapsed;
                    dpPresent.Visibility = Visibility.Collapsed;
                    dpDc.Visibility = Visibility.Collapsed;
                    dpBefore.Visibility = Visibility.Collapsed;
                    dpPresent1.Visibility = Visibility.Collapsed;
                    break;
            }

            // Link mode hides everything but the customer, because it stores only gubun and
            // customer.
            if (m_multy == 1) //다중거래처인경우
            {
                dpEmployees.Visibility = Visibility.Collapsed;
                dpSaleNum.Visibility = Visibility.Collapsed;
                dpCasBookAcnt.Visibility = Visibility.Collapsed;
                dpRemarks.Visibility = Visibility.Collapsed;

                dpDc.Visibility = Visibility.Collapsed;
                dpAmount.Visibility = Visibility.Collapsed;
                dpBefore.Visibility = Visibility.Collapsed;
                dpPresent.Visibility = Visibility.Collapsed;
            }

            
            // With m_multy 2 the save runs at once, using customers from m_iDatatable;
            // btnSave_Click skips the customer-required check in this mode. The save runs before
            // the project finder and the trade date below are set up.
            if(m_multy == 2 && btnSave.IsEnabled == true)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }

            m_bProjectUseYn = GVar.ConfigDB.AddonProjectManage;

            // The project finder is offered only for non-cash-book parts when the addon is on. A
            // customer must be searched first, and fbCustomers_AfterFind narrows the project list
            // to that customer.
            if((m_bProjectUseYn == true) && (this.m_iPart != 2))
            {
                m_parm_Project = new ProjectFindWindow.Params("");
                m_parm_Project.Ocode = GVar.LoginUser.OfficeCode;
                m_parm_Project.IsAllowAddNew = true;
                m_parm_Project.IsMustCustomerSearch = true;

                fbProject.Parms = m_parm_Project;

                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }


            // Queued on the dispatcher so the picker is set after the current load work. It takes
            // the first bank_log row's date. That date only reaches the saved rows when
            // chkDealdate is checked; otherwise each row keeps its own dealdate.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.dtpTradeDate.DateTime = DateTime.Parse(m_dtTable_BankLog.Rows[0]["dealdate"].ToString());

            })
            );

            // The date controls stay disabled until chkDealdate_Click enables them.
            dtpTradeDate.IsEnabled = false;
            btnToday.IsEnabled = false;
            btnTomorrow.IsEnabled = false;
        }

        /// <summary>
        /// Hands the form config to the shared closing routine, the counterpart of
        /// WindowLoadedCommon at load.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region Initialize Controls
        #endregion

        #region Utilities

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted SQL literal; null gives an
        /// empty string. Example: ab'c becomes ab''c.
        /// </summary>
        private static string SqlEscape(object _value)
        {
            if (_value == null) return string.Empty;
            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims spaces and surrounding single quotes, and keeps only parts that
        /// parse as long, written back as plain digits. Example: "12, '34',x" gives "12,34". Null
        /// input gives an empty string.
        /// </summary>
        private static string SafeCodeList(string _codes)
        {
            List<string> list = new List<string>();
            if (_codes != null)
            {
                foreach (string s in _codes.Split(','))
                {
                    long n;
                    if (long.TryParse(s.Trim().Trim('\''), out n))
                        list.Add(n.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// Fills m_dtTable from MainTable for one key and returns false only when the query yields
        /// no table. Receive and payment get their own columns plus customer, employee, bill, card,
        /// bank and project names. Cash book gets cashbook columns.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            String sQuery = string.Empty;

            if (m_iPart != 2)	//현금장부가 아니면
            {
                sQuery += " select "
                + "	m.nidx, m.dealdate, "
                + "	m.ocode, m.ccode, c.comp_alias, c.comp_name, "
                + "	m.amount, m.total, m.dc, m.dealtype, "
                + "	m.fee, m.subcode, m.submemo, "
                + "	m.expiredate, m.charge_code, "
                + "	e3.name as charge_name, m.remarks, "
                + "	m.dealidx, m.input_type, "
                + "	m.billnote_code, bi.code as billnote_name, "
                + "	m.card_code, cc.name as card_name, "
                + "	m.bankbook_code, bb.name as bank_name, "
                + "	m.`savepoint`, "
                + "	m.usepoint, "
                + "	m.amount + m.dc + m.usepoint as oldtot, "
                + "	m.usepoint - m.`savepoint` as oldpoint, "
                + "	m.gcode, ct.const_name as const_name, "
                + "  m.accountbook_code,"
                + " 	m.data_creator, e2.name as data_creator_name, "
                + " 	m.data_updater, e3.name as data_updater_name, "
                + " 	m.data_updated, m.data_created,"
                + "	c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype, "
                + " m.b_logcode";

                // Sale tables carry the return-pair, approval-type and change-money columns.
                // AssignData fills them under the same SALE test, so the two tests must match.
                if (m_BizMode == BizMode.SALE )
                {
                    sQuery += ",m.ret_pair_nidx, m.approvaltype, m.changemoney"; //m.ret_pair_nidx 필드 추가
                }

                sQuery += " , m.userstype";

                // savepoint_back is selected only in sale parts for two DbUser names. AssignData
                // writes it under the same pair of names, so adding a user here needs the same
                // change there.
                if (this.m_iPart == 1 || this.m_iPart == 6)
                {
                    if(GVar.Db.DbUser.Equals("userdb_c") || GVar.Db.DbUser.Equals("userdb_b_2"))
                        sQuery += " , IFNULL(m.savepoint_back, 0) AS savepoint_back";
                }

                sQuery += " from " + this.MainTable + " m ";
                sQuery += " inner join customers c on m.ccode = c.code ";
                sQuery += " left join employees e1 on m.data_updater = e1.code ";
                sQuery += " left join employees e2 on m.data_creator = e2.code ";
                sQuery += " left join employees e3 on m.charge_code = e3.code ";
                sQuery += " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
                sQuery += " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
                sQuery += " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
                sQuery += " LEFT JOIN constrt ct ON m.gcode = ct.code ";
                // _code is pasted into the SQL as given; every caller in this class passes "-1".
                sQuery += " where m.nidx = " + _code;
            }
            else
            {
                sQuery = "";
                sQuery += "SELECT code, ocode, sdate, ctype, subcode, acntcode, detail, income, outlay, uname, cname";
                sQuery += " , transfer, profit_yn, input1_type, b_logcode, data_created, data_creator, data_updater, data_updated";
                sQuery += " FROM " + this.MainTable;
                sQuery += " WHERE code = " + _code;
            }

            // A null table means the query failed. An empty one is accepted.
            m_dtTable = GVar.Db.GetDataTable(sQuery, true);
            if (m_dtTable == null) return false;

            return true;
        }

        /// <summary>
        /// Loads the selected bank_log rows with their bank name and a signed amount column, sets
        /// txtAmount to the total, and returns false only when the query yields no table.
        /// </summary>
        private bool LoadBankLogData()
        {
            string sQuery = string.Empty;

            string gubun = string.Empty;

            // Picks the bank_log column that holds the money for this mode. Sale reads "save" and
            // sale return reads "pay"; purchase reads "pay" and purchase return reads "save".
            // Example: part 6 selects pay, negated below.
            if (m_BizMode == BizMode.SALE)
            {
                if (m_iPart == 6)
                {
                    gubun = "pay";
                }
                else
                {
                    gubun = "save";
                }
            }
            else
            {
                if (m_iPart == 5)
                {
                    gubun = "save";
                }
                else
                {
                    gubun = "pay";
                }
            }

            sQuery = "SELECT a.code, a.bkname, a.number, a.dealdate, a.gubun";

            // Return parts negate save, pay and amount, so returns are stored and summed as
            // negative values.
            if (m_iPart == 5 || m_iPart == 6)
            {
                sQuery += ", (a.save * -1) as save, (a.pay * -1) as pay, (a." + gubun + " * -1) AS amount";
            }
            else
            {
                sQuery += ",a.save, a.pay, a." + gubun + " AS amount";
            }
            sQuery += ", a.bkorder, a.linkcode, a.linktype, a.bankbook_code";
            sQuery += ", b.name AS submemo";

            // cg counts link rows per gubun. The subquery returns one row per gubun, so each
            // bank_log row joins at most one link row.
            if (m_multy != 0)
            {
                sQuery += ", l.linkccode, l.cg";
            }

            sQuery += " FROM bank_log AS a INNER JOIN bankbook AS b ON a.bankbook_code = b.nidx";

            if (m_multy != 0)
            {
                sQuery += " LEFT JOIN (SELECT *, COUNT(gubun) AS cg FROM link GROUP BY gubun) AS l ON a.gubun = l.gubun";
            }

            sQuery += " WHERE ";
            sQuery += "	code in (" + SafeCodeList(m_sCodes) + ")";

            m_dtTable_BankLog = GVar.Db.GetDataTable(sQuery, true);

            if (m_multy != 0)
            {
                // Makes code the primary key so Rows.Find below can look rows up by bank_log code.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_BankLog, "code");
            }

            if (m_dtTable_BankLog == null) return false;



            // Only parts 0 and 1 copy customers from m_iDatatable. In return parts, linkccode
            // stays as read from the link table.
            if (m_iPart == 0 || m_iPart == 1)
            {
                if (m_multy == 2)
                {
                    foreach (DataRow dr in m_iDatatable.Rows)
                    {
                        if (m_dtTable_BankLog.Rows.Find(dr["code"]) != null)
                        {
                            m_dtTable_BankLog.Rows.Find(dr["code"])["linkccode"] = dr["linkccode"];
                        }
                    }
                }
            }

            // Sums the chosen column over all rows; it reads the aliased save or pay, which is
            // already negated for returns. Example: pay values 30000 and 20000 in part 0 give
            // "50000".
            double tmpVal = 0;
            foreach (DataRow dr in m_dtTable_BankLog.Rows)
            {
                tmpVal += double.Parse(dr[gubun].ToString());
            }
            txtAmount.Text = tmpVal.ToString();


            return true;
        }

        /// <summary>
        /// Rebuilds m_dtTable with one row per bank_log row, in the same order. Per-row bank values
        /// are combined with form values shared by every row. It returns true whenever it finishes;
        /// parse errors raise exceptions to the caller.
        /// </summary>
        private bool AssignData()
        {
            m_dtTable.Clear();
            foreach (DataRow dr in this.m_dtTable_BankLog.Rows)
            {
                DataRow dr2 = m_dtTable.NewRow();

                if (m_iPart != 2)	//현금장부가 아니면
                {
                    // dealtype 2 marks the row as a bank deposit entry.
                    dr2["dealtype"] = 2; //2: 예금(bank_log)

                    // 수수료 차감 설정이 아닌 경우 입금액을 그대로 대입.
                    if (GMod.GetUserConfig("BankAccountLinkUC", 1).GetValue(
                            "은행계좌관리_수수료차감", "false") == false.ToString())
                    {
                        dr2["amount"] = dr["amount"]; //입금액
                    }
                    else
                    {
                        // Fee mode subtracts the txtFee amount from each bank row. Example: 100000
                        // with fee 500 stores 99500, and the total below adds dc to that.
                        dr2["amount"] = GMod.ConvertToDouble(dr["amount"]) - GMod.ConvertToDouble(txtFee.Text); //관리비는 수수료.
                    }

                    // The same txtDc discount goes on every row, and total is amount plus dc.
                    // Example: amount 99500 and dc 500 give total 100000.
                    dr2["dc"] = double.Parse(this.txtDc.Value.ToString());
                    dr2["total"] = GMod.ConvertToDouble(dr2["amount"]) + GMod.ConvertToDouble(dr2["dc"]);
                    // fee starts at 0 here; further down it is replaced by txtFee.Text.
                    dr2["fee"] = 0;
                    dr2["savepoint"] = 0;
                    dr2["usepoint"] = 0;

                    // In multi modes each row takes its linkccode, and a linkccode of "0" falls
                    // back to the finder's customer. Normal mode uses the finder's customer for
                    // all rows.
                    if (m_multy != 0)
                    {
                        if (dr["linkccode"].ToString() != "0")
                            dr2["ccode"] = dr["linkccode"];
                        else
                            dr2["ccode"] = fbCustomers.Code;
                    }
                    else
                        dr2["ccode"] = fbCustomers.Code;

                    dr2["ocode"] = GVar.LoginUser.OfficeCode;
                    // A checked chkDealdate applies the picker date to every row; otherwise each
                    // row keeps its bank_log date.
                    if (chkDealdate.IsChecked == true)
                    {
                        dr2["dealdate"] = this.dtpTradeDate.DateText;
                    }
                    else
                    {
                        dr2["dealdate"] = dr["dealdate"];
                    }
                    
                    dr2["bankbook_code"] = dr["bankbook_code"];
                    // An empty employee finder stores 0, not null.
                    if (fbEmployees.Code != "")
                        dr2["charge_code"] = fbEmployees.Code;
                    else
                        dr2["charge_code"] = 0;


                    // dealidx is the linked slip's midx from txtSaleNum, or DBNull when no slip is
                    // linked.
                    if (txtSaleNum.Text != "")
                        dr2["dealidx"] = txtSaleNum.Text;
                    else
                        dr2["dealidx"] = System.DBNull.Value;

                    dr2["data_creator"] = GVar.LoginUser.UserCode;
                    dr2["data_creator_name"] = GVar.LoginUser.UserName;
                    dr2["data_updater"] = GVar.LoginUser.UserCode;
                    dr2["data_updater_name"] = GVar.LoginUser.UserName;

                    // The input type marks the row as created from a bank log.
                    dr2["input_type"] = DataInputPath.BANKBOOKLOG;

                    // subcode is the bank book key, and submemo is the bank book name aliased in
                    // LoadBankLogData.
                    dr2["subcode"] = dr["bankbook_code"];
                    dr2["submemo"] = dr["submemo"];
                    dr2["remarks"] = txtRemarks.Text;
                    dr2["gcode"] = 0;
                    // DeleteReceive later reads b_logcode back when it removes a receive row.
                    dr2["b_logcode"] = dr["code"]; //예금-수금연계

                    // Sale rows get zero return pair, approval type and change money.
                    // savepoint_back is zeroed under the same DbUser pair as in LoadDataTable.
                    if (m_BizMode == BizMode.SALE)
                    {
                        dr2["ret_pair_nidx"] = 0; //반품 매출전표 index
                        dr2["approvaltype"] = 0;
                        dr2["changemoney"] = 0;

                        if (GVar.Db.DbUser.Equals("userdb_c") || GVar.Db.DbUser.Equals("userdb_b_2"))
                        {
                            dr2["savepoint_back"] = 0;
                        }

                        if (GVar.ConfigDB.AddonPointManage)
                        {
                            double rate_res = 0;
                            double rate_vist = 0;


                            // Points are computed only for point type 1 and only from rate_res.
                            // Other point types keep the zeros set above.
                            if (m_iPointIndex == 1)
                            {
                                PointEditTable.GetCustomerPointRate(GVar.Db, Int32.Parse(fbCustomers.Code), out rate_res, out rate_vist);
                                if (GVar.Db.DbUser.Equals("userdb_c") || GVar.Db.DbUser.Equals("userdb_b_2"))
                                {
                                    // rate_wk is the extra percentage for visit pickup, with a
                                    // default of "1".
                                    double rate_wk = GMod.ConvertToDouble(GVar.ConfigDB.GetValue("쇼핑몰_방문수령시포인트추가적립", "1"));// 방문수령 시 포인트를 추가 적립한다.
                                    double add_Value = 0;
                                    bool addCheck = false;
                                    string tmp = string.Empty;
                                    // Follows the linked slip to its order lines and to the
                                    // customer's level row. Only the first row's visit_take is
                                    // read.
                                    tmp = "SELECT os.visit_take, sp.pt_cash, sp.pt_card";
                                    tmp += " FROM sale_m AS m";
                                    tmp += " INNER JOIN sale_ord_m AS om ON m.midx=om.shopexport_code";
                                    tmp += " INNER JOIN sale_ord_s AS os ON om.midx=os.midx";
                                    tmp += " INNER JOIN customers AS c ON m.ccode=c.code";
                                    tmp += " INNER JOIN customers_s AS cs ON c.code = cs.ccode";
                                    tmp += " INNER JOIN shop_point AS sp ON cs.mb_lv = sp.idx";
                                    tmp += " WHERE m.midx=" + GMod.ConvertToInt(txtSaleNum.Text).ToString();

                                    DataTable dt_tmp = GVar.Db.GetDataTable(tmp, true);

                                    if (dt_tmp != null && dt_tmp.Rows.Count > 0)
                                    {
                                        double view_add = 0;

                                        if (GMod.ConvertToInt(dt_tmp.Rows[0]["visit_take"].ToString()) == 1)
                                            addCheck = true;
                                        else
                                            addCheck = false;

                                        if (addCheck)
                                        {
                                            // The extra part is not rounded. Example: amount 50000
                                            // and rate_wk 1 give 500.
                                            view_add = GMod.ConvertToDouble(GMod.ConvertToDouble(dr["amount"]) * (rate_wk / 100));
                                        }

                                        add_Value += view_add;
                                    }
                                    // With visit pickup, base and extra points both go to
                                    // savepoint_back and savepoint stays 0. Example: amount 50000
                                    // at rate_res 1 gives 500 plus 500, so 1000. Without visit
                                    // pickup, savepoint gets 500.
                                    if (addCheck)
                                    {
                                        dr2["savepoint_back"] = Math.Round(GMod.ConvertToDouble(dr["amount"]) * (rate_res / 100)) + add_Value;
                                    }
                                    else
                                    {
                                        dr2["savepoint"] = Math.Round(GMod.ConvertToDouble(dr["amount"]) * (rate_res / 100));
                                    }
                                }
                                else
                                {
                                    // DbUser names outside the pair get only the rounded base
                                    // rate. Example: 12345 at 1 percent gives 123.
                                    dr2["savepoint"] = Math.Round(GMod.ConvertToDouble(dr["amount"]) * (rate_res / 100));
                                }
                            }
                        }
                    }
                    dr2["userstype"] = "";
                    dr2["fee"] = this.txtFee.Text;
                    // Stores the combo's visible text as the users type.
                    dr2["userstype"] = this.cmbUsersType.Text;
                    // gcode is the chosen project, or 0 when none is chosen.
                    if (fbProject.Code != "")
                        dr2["gcode"] = fbProject.Code;
                    else
                        dr2["gcode"] = 0;
                }
                else
                {
                    // Cash-book rows take the office, date and bank book from the same sources as
                    // above.
                    dr2["ocode"] = GVar.LoginUser.OfficeCode;
                    if (chkDealdate.IsChecked == true)
                    {
                        dr2["sdate"] = this.dtpTradeDate.DateText;
                    }
                    else
                    {

                        dr2["sdate"] = dr["dealdate"];
                    }
                    // ctype 2 marks a bank entry. subcode is the bank book, and acntcode the
                    // chosen account.
                    dr2["ctype"] = 2;
                    dr2["subcode"] = dr["bankbook_code"];
                    dr2["acntcode"] = fbCashBookAcnt.Code;

                    // Sums save and pay of the bank row. Example: save 30000 and pay 0 give 30000.
                    double amount = GMod.ConvertToDouble(dr["save"]) + GMod.ConvertToDouble(dr["pay"]);

                    // Only m_sCashBookAcntSection decides the side; the unused side is stored as
                    // null.
                    if (m_sCashBookAcntSection == "0")
                    {
                        dr2["income"] = amount;
                        dr2["outlay"] = System.DBNull.Value;
                    }
                    else
                    {
                        dr2["income"] = System.DBNull.Value;
                        dr2["outlay"] = amount;
                    }

                    dr2["uname"] = "";
                    dr2["cname"] = "";
                    dr2["transfer"] = 0;
                    dr2["profit_yn"] = "0";
                    dr2["input1_type"] = DataInputPath.BANKBOOKLOG;
                    dr2["b_logcode"] = dr["code"]; //예금-수금연계
                    // detail is the bank log's gubun followed by the remarks in parentheses.
                    // Example: gubun "A" and remarks "memo" give "A (memo)".
                    dr2["detail"] = dr["gubun"] + " (" + this.txtRemarks.Text + ")";
                    dr2["data_creator"] = GVar.LoginUser.UserCode;
                    dr2["data_updater"] = GVar.LoginUser.UserCode;
                }

                m_dtTable.Rows.Add(dr2);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Checks the required finder, refuses bank rows that are already linked, builds and
        /// validates the rows, and then saves them one by one. Each save is a link row, or a
        /// receive/payment/cash-book row plus a bank_log update. After that it removes any
        /// placeholder receive row and closes with a true result.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button makes an editor that is still being typed in lose focus
            // before its value is read.
            if (!this.btnSave.IsFocused) this.btnSave.Focus();

            if (m_iPart != 2)
            {
                // The customer is required except in mode 2, where customers come from
                // m_iDatatable.
                if ((this.fbCustomers.Code == string.Empty && m_multy != 2))
                {
                    MsgBox.Show(J3Main.Properties.Resources.Str05026);
                    this.fbCustomers.Focus();
                    return;
                }
            }
            else
            {
                if (this.fbCashBookAcnt.Code == string.Empty)
                {
                    MsgBox.Show(J3Main.Properties.Resources.Str05025);
                    this.fbCustomers.Focus();
                    return;
                }

                // The account's section is fetched here because AssignData needs it to choose
                // income or outlay.
                m_sCashBookAcntSection = CashBookAccountsTable.GetSection(fbCashBookAcnt.Code, GVar.Db);
            }


            // Checks bank_log in the database again; if any selected row already has a non-zero
            // linkcode, nothing is saved. This catches rows linked after this window loaded its
            // copy.
            if (GVar.Db.GetRowCount("bank_log", "code in (" + SafeCodeList(m_sCodes) + ") AND linkcode <> 0", false) > 0)
            {
                MjLib.MsgBox.ShowInformation("선택된 내역중에 이미 등록된 내역이 있습니다.\r\n재조회 후 등록 바랍니다.");
                return;
            }

            bool btnFindCancelCheck = false;

            if (!AssignData()) return;

            if (!IsValid())
            {
                return;
            }
            System.Data.DataTable tempTable;
            int i = 0;
            // tempTable has m_dtTable's columns and holds one row at a time for SetAccount.
            tempTable = m_dtTable.Clone();
            foreach (DataRow dr in m_dtTable.Rows)
            {
                tempTable.Clear();
                // Link mode writes only a link row of gubun and customer. No receive, payment or
                // bank_log change happens, and NOW() is passed unquoted so the database fills the
                // time.
                if (m_multy == 1)
                {
                    string sQuery = string.Empty;
                    sQuery = string.Format("INSERT INTO link (gubun, linkccode, data_created) VALUES('{0}', '{1}', {2})",
                                SqlEscape(m_dtTable_BankLog.Rows[i]["gubun"]), SqlEscape(fbCustomers.Code), "NOW()");

                    if (GVar.Db.ExecuteNonQuery(sQuery) > 0)
                        btnFindCancelCheck = true;
                }
                else
                {
                    // Passes the matching bank_log code; index i relies on AssignData keeping
                    // bank_log order.
                    btnFindCancelCheck = DbInsert(dr, m_dtTable_BankLog.Rows[i]["code"].ToString());
                }

                // The first failed row shows the failure message and stops the loop.
                if (!btnFindCancelCheck)
                {
                    MsgBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

                // SetAccount runs only for parts 0 and 1 in normal mode; return parts, cash book
                // and the multi modes skip it.
                if ((m_iPart < 2) && (m_multy == 0))
                {
                    tempTable.Rows.Add(dr.ItemArray);
                    m_dbObject.SetAccount(GVar.Db, tempTable, m_BizMode, SaveMode.ADDNEW, -1, false, false);
                }

                i++;
            }

            // A zero-total receive row chosen for the linked slip is deleted only after every row
            // has saved.
            if (m_BizMode == BizMode.SALE && m_dtTable_Out != null)
            {
                if (m_dtTable_Out.Rows.Count > 0)
                {
                    DeleteReceive(int.Parse(m_dtTable_Out.Rows[0]["nidx"].ToString()));
                }
            }

            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // Setting DialogResult closes the window when it was opened with ShowDialog, and tells
            // the caller the save succeeded.
            DialogResult = true;

            if(GVar.Db.DbUser == "userdb_a" || GVar.Db.DbUser == "userdb_b")
            {
                m_ModAmaranth10.ShowErrDataTable(this.Owner);
            }
        }

        /// <summary>
        /// Checks every built row and returns false at the first problem, after showing a message.
        /// No row may fall on or before the closing date. Sale and purchase rows also need past-day
        /// permission for earlier dates and a customer matching the linked slip. The chosen project
        /// must belong to the customer.
        /// </summary>
        private bool IsValid()
        {
            string msgStr = string.Empty;
            string date_field = string.Empty;

            // Cash-book rows keep their date in sdate; the other tables keep it in dealdate.
            if (m_iPart == 2)
            {
                date_field = "sdate";
            }
            else
            {
                date_field = "dealdate";
            }

            foreach (DataRow _dr in m_dtTable.Rows)
            {
                DateTime dateTime = System.Convert.ToDateTime(_dr[date_field]);
                // Compare returns 0 for an equal date, so a deal dated exactly on the last closing
                // date is rejected as well.
                if (DateTime.Compare(dateTime, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    msgStr = string.Format(J3Main.Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate);
                    MessageBox.Show(msgStr, J3Main.Properties.Resources.Str01055);
                    return false;
                }
                if (m_iPart != 2)  //매출/매입(구매)
                {
                    //날짜가 허용하지 않는 날짜이면서 당일인 경우
                    if (CheckChangeDayYn(dateTime) == false)
                    {
                        // The message resource differs for sale and purchase.
                        if (m_BizMode == BizMode.SALE)
                            msgStr = J3Main.Properties.Resources.Str05032;
                        else
                            msgStr = J3Main.Properties.Resources.Str05053;

                        System.Windows.MessageBox.Show(msgStr, J3Main.Properties.Resources.Str05033);
                        return false;
                    }

                    // Each row's customer is compared with the linked slip's customer. In multi
                    // modes rows can carry different customers, so each one is checked.
                    if (CheckCustIndex(m_iMasterIndex, _dr["ccode"].ToString()) == false)
                    {
                        msgStr = "선택한 거래처와 거래번호의 거래처가 일치하지 않습니다. \r\n거래번호 취소 처리 후 다시 진행바랍니다.";
                        MessageBox.Show(msgStr, J3Main.Properties.Resources.Str01055);
                        return false;
                    }
                }
            }


            // Runs only when a real project is chosen; the finder code "0" counts as none.
            if (m_bProjectUseYn == true && fbCustomers.Code.ToString() != "" && fbProject.Code.ToString() != "0" && fbProject.Code.ToString() != "")
            {
                string sQuery = string.Empty;
                sQuery = "select count(*) AS cnt from constrt as a inner join customer_x_constrt as b on a.code = b.gcode ";
                sQuery += " where ";
                sQuery += " b.ccode = " + GMod.ConvertToInt(fbCustomers.Code).ToString();
                sQuery += " and b.gcode = " + GMod.ConvertToInt(fbProject.Code).ToString();

                // ExecuteScalar returns text, so the count is compared with "0".
                if (GVar.Db.ExecuteScalar(sQuery, false) == "0")
                {//해당거래처에 공사(프로젝트) 정보에 선택된 정보가 있는지
                    System.Windows.MessageBox.Show(Properties.Resources.Str06187, Properties.Resources.Str01055);
                    fbProject.Focus();
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Returns the customer's current receivable for SALE and current arrear otherwise, or 0
        /// when the customer row is missing. An empty code is turned into -1; any other non-numeric
        /// code makes Int32.Parse throw.
        /// </summary>
        private double GetRecvPayPrice(string _code)
        {
            string m_sQuery;

            double amount = 0;
            double cur_arrear = 0;
            double cur_recvbl = 0;

            if (_code == "")
            {
                _code = "-1";
            }
            m_sQuery = " SELECT a.cur_arrear, a.cur_recvbl FROM customers as a";
            m_sQuery += " WHERE a.code = " + Int32.Parse(_code).ToString();

            DataTable dt = GVar.Db.GetDataTable(m_sQuery, true);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                cur_arrear = Double.Parse(dr["cur_arrear"].ToString());
                cur_recvbl = Double.Parse(dr["cur_recvbl"].ToString());
                if (m_BizMode == BizMode.SALE)
                {
                    amount = cur_recvbl;
                }
                else
                {
                    amount = cur_arrear;
                }
            }
            else
            {
                amount = 0;
            }
            return amount;
        }

        /// <summary>
        /// Inserts one built row, optionally issues a receipt for the linked slip, then writes the
        /// new key into the bank_log row. Returns false if the insert fails or no bank_log row is
        /// updated.
        /// </summary>
        private bool DbInsert(DataRow _dr, string _banklinkcode)
        {
            string _code = string.Empty;
            string m_sQuery = string.Empty;
            string code_str = string.Empty;

            if (m_iPart != 2)
            {
                code_str = "nidx";

                // 미수금잔액계산
                if (m_BizMode == BizMode.SALE)
                {
                    // Stores the balance after this entry. Example: receivable 300000 and total
                    // 100000 give 200000.
                    _dr["cur_recvbl"] = GetRecvPayPrice(_dr["ccode"].ToString()) - (double)_dr["total"];
                }
                else
                {
                    _dr["cur_arrear"] = GetRecvPayPrice(_dr["ccode"].ToString()) - (double)_dr["total"];
                }

                if (!m_dbObject.InsertRow_Biz(_dr, true, m_BizMode, true)) return false;
            }
            else
            {
                code_str = "code";

                if (!m_dbObject2.InsertRow(_dr, true)) return false;
            }

            // A PC setting chooses between SaleSaveUC and SaleSaveUC2. Either way, a receipt is
            // issued only when the user config flag for this mode is "True". An open panel with
            // the matching tag is reused; otherwise a new one is created for the slip.
            if (m_iMasterIndex > 0)
            {
                if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {   //기본
                    if (GMod.GetUserConfig("SaleSaveUC_" + m_BizMode.ToString(), 1).GetValue("입금등록시내부발행", false.ToString()) == "True")
                    { //입금 등록시 내부발행을 했을 경우
                        string tagName = "SaleSaveUC_" + m_BizMode.ToString();
                        SaleSaveUC saleSaveUC = null;
                         saleSaveUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName) as SaleSaveUC;

                        if (saleSaveUC == null)
                            saleSaveUC = new SaleSaveUC(m_BizMode, m_iMasterIndex);

                        if (m_iMasterIndex != -1)
                            saleSaveUC.ReceiptPublish(m_iMasterIndex);
                    }
                }
                else
                {
                    if (GMod.GetUserConfig("SaleSaveUC_" + m_BizMode.ToString(), 1).GetValue("입금등록시내부발행", false.ToString()) == "True")
                    { //입금 등록시 내부발행을 했을 경우
                        string tagName = "SaleSaveUC2_" + m_BizMode.ToString();
                        SaleSaveUC2 saleSaveUC2 = null;
                        saleSaveUC2 = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName) as SaleSaveUC2;
                        if (saleSaveUC2 == null)
                            saleSaveUC2 = new SaleSaveUC2(m_BizMode, m_iMasterIndex);

                        if (m_iMasterIndex != 0)
                            saleSaveUC2.ReceiptPublish(m_iMasterIndex);
                    }
                }
            }

            // The key is read back from the row after the insert, so the insert must have put it
            // there.
            _code = _dr[code_str].ToString();
            // Links bank_log to the new row. Example: part 1 with new nidx 5012 stores linkcode
            // 5012 and linktype 1. btnSave_Click's check refuses rows with a non-zero linkcode on
            // a later save.
            m_sQuery = "UPDATE bank_log SET linkcode = " + _code
                            + ", linktype = " + this.m_iPart.ToString()
                            + ", data_updater = " + GVar.LoginUser.UserCode.ToString()
                            + " WHERE code = " + _banklinkcode;

            if (GVar.Db.ExecuteNonQuery(m_sQuery) <= 0) return false;

            return true;
        }

        /// <summary>
        /// After a successful search it loads the customer's point type, narrows the project
        /// finder, shows the previous balance, recalculates the present balance and drops any
        /// linked slip. A failed search zeroes the point type and both balance boxes.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                if (GVar.ConfigDB.AddonPointManage == true)
                {
                    m_iPointIndex = PointEditTable.GetPointType(GVar.Db, Int32.Parse(fbCustomers.Code.ToString()));
                }
                else
                {
                    m_iPointIndex = 0;
                }

                if (m_bProjectUseYn == true)
                {
                    // The project list is rebuilt for the new customer, and any project already
                    // picked is cleared.
                    m_parm_Project.CCode = int.Parse(fbCustomers.Code);
                    this.fbProject.Parms = m_parm_Project;
                    this.fbProject.ClearTextAndCode();
                }

                this.txtBefore.Text = GetRecvPayPrice(fbCustomers.Code).ToString();
                this.DispTotal_Sub();
                // The linked slip is dropped because it may belong to the previous customer; -1
                // also makes CheckCustIndex pass.
                m_iMasterIndex = -1;
                this.txtDealNum.Text = "";
                this.txtSaleNum.Text = "";
                
                return;
            }

            m_iPointIndex = 0;
            txtBefore.Text = "0";
            txtPresent.Text = "0";
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //단축키
            switch (e.Key)
            {
                // F2 with no modifier acts like the save button, but only while that button is
                // enabled.
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        if(btnSave.IsEnabled == true)
                        {
                            ControlsUtil.PerformClick(btnSave);
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Initial focus goes to the finder that btnSave_Click requires: the account finder for
        /// cash book, and the customer finder for the other parts.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (m_iPart == 2)
            {
                this.fbCashBookAcnt.Focus();
            }
            else
            {
                this.fbCustomers.Focus();
            }
        }

        /// <summary>
        /// Opens the slip search for this mode, pre-filled with the deal number and the customer. A
        /// chosen slip is linked only if nothing is booked against it yet. The one exception is a
        /// single sale receive row with zero total and zero usepoint, which is remembered in
        /// m_dtTable_Out for deletion after saving.
        /// </summary>
        private void btnFindSaleNum_Click(object sender, RoutedEventArgs e)
        {
            SaleFindWindow findSale_SaleForm = new SaleFindWindow(m_BizMode);
            findSale_SaleForm.txtDealListNum.Text = this.txtDealNum.Text;

            if (fbCustomers.Code != "")
            {
                findSale_SaleForm.fbCustomer.SetTextCode(fbCustomers.Code, fbCustomers.Text);
            }

            findSale_SaleForm.Owner = this.Owner;

            // Return parts pass their part number to the search window.
            if (m_iPart == 5 || m_iPart == 6)
                findSale_SaleForm.m_iPart = m_iPart;

            if (findSale_SaleForm.ShowDialog() == true && findSale_SaleForm.ResultMasterIdx > 0)
            {
                // dataTable을 복사한다. 기존을 전역 변수로 됨.
                DataTable dt = this.CheckDataTable(findSale_SaleForm.ResultMasterIdx).Copy();
                bool NextMessage = true;

                if (dt != null)
                {
                    if (dt.Rows.Count != 0)
                    {
                        // The exception applies only to sale mode, exactly one existing row, and a
                        // row that CheckOutYn confirms is empty.
                        if (m_BizMode == BizMode.SALE && dt.Rows.Count == 1 && this.CheckOutYn(int.Parse(dt.Rows[0]["nidx"].ToString())) == true)
                        {
                            m_dtTable_Out = null;

                            NextMessage = false;

                            m_dtTable_Out = dt.Copy();
                        }

                        // Any other slip with existing receive or payment rows is refused with a
                        // mode-specific message, and nothing is linked.
                        if (NextMessage == true)
                        {
                            if (m_BizMode == BizMode.SALE)
                            {
                                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05054, J3Main.Properties.Resources.Str01055);
                                return;
                            }
                            else if (m_BizMode == BizMode.BUY)
                            {
                                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05052, J3Main.Properties.Resources.Str01055);
                                return;
                            }

                            return;
                        }
                    }
                }

                // With no blocking rows, the slip is loaded and becomes the linked slip.
                ReFreshSaleData(findSale_SaleForm.ResultMasterIdx);
            }
        }

        /// <summary>
        /// Returns true when the receive row with this nidx has both total and usepoint equal to 0.
        /// Example: a row with total 0 but usepoint 100 gives false.
        /// </summary>
        private bool CheckOutYn(int _iKey)
        {
            string sQuery = string.Empty;
            bool bret = false;

            sQuery = ""; 
            sQuery = "SELECT COUNT(*) AS cnt FROM";
            sQuery += " receive as a";

            sQuery += " WHERE"; 
            sQuery += " a.total = 0";
            sQuery += " AND a.usepoint = 0";
            sQuery += " AND a.nidx = " + _iKey.ToString();

            if (Int32.Parse(GVar.Db.ExecuteScalar(sQuery, false)) > 0) bret = true;

            return bret;
        }

        /// <summary>
        /// Lists receive rows for SALE, or payment rows for BUY, whose dealidx points at the given
        /// slip.
        /// </summary>
        private DataTable CheckDataTable(int _iKey)
        {
            string sQuery = string.Empty;

            sQuery = "";
            sQuery = "select a.nidx, a.complexnum from ";
            if (m_BizMode == BizMode.SALE)
            {
                sQuery += " receive as a";
            }
            else if (m_BizMode == BizMode.BUY)
            {
                sQuery += " payment as a";
            }

            sQuery += " where";
            sQuery += " a.dealidx  = " + _iKey.ToString();

            return GVar.Db.GetDataTable(sQuery, true);
        }

        /// <summary>
        /// Loads the slip master with its customer name. If no slip is found, it clears the link
        /// and returns false. Otherwise it sets m_iMasterIndex, the deal and slip numbers, the
        /// customer and the point type.
        /// </summary>
        private bool ReFreshSaleData(int _masterIndex)
        {
            DataTable dt = null;
            DataRow dr = null;
            StringBuilder sb = new StringBuilder();

            sb.Append("select s.*, c.comp_name, c.comp_alias ");
            if (m_BizMode == BizMode.SALE)
                sb.Append(" from sale_m as s");
            else
                sb.Append(" from buy_m as s");

            sb.Append(" inner join customers as c on s.ccode = c.code");

            sb.AppendFormat(" where s.midx = {0}", _masterIndex);

            string sSQL = sb.ToString();
            dt = GVar.Db.GetDataTable(sSQL, true);

            if (dt == null)
                return false;

            if (dt.Rows.Count == 0)
            {
                // With no matching slip, the link fields are reset just as after a customer
                // change.
                m_iMasterIndex = -1;
                this.txtDealNum.Text = "";
                this.txtSaleNum.Text = "";
                if (this.txtSaleNum.Text != "")
                    System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str04066, _masterIndex));
                return false;
            }

            dr = dt.Rows[0];

            m_iMasterIndex = _masterIndex;
            this.txtDealNum.Text = dr["dealnum"].ToString();
            this.txtSaleNum.Text = dr["midx"].ToString();
            // The customer is set from the slip, which keeps the later CheckCustIndex comparison
            // consistent.
            this.fbCustomers.SetTextCode(dr["ccode"], dr["comp_name"]);

            if (GVar.ConfigDB.AddonPointManage == true)
            {
                m_iPointIndex = PointEditTable.GetPointType(GVar.Db, Int32.Parse(fbCustomers.Code.ToString()));
            }
            else
            {
                m_iPointIndex = 0;
            }

            return true;
        }

        private void btnFindSaleCancel_Click(object sender, RoutedEventArgs e)
        {
            // Passes -1, which takes the branch that clears the link whenever no slip has that
            // key.
            this.ReFreshSaleData(-1);
        }

        /// <summary>
        /// Sets m_DtToday from the database's CURDATE, falling back to the local time when no table
        /// is returned. It also sets m_bPastDayInputYn from the permission key for the mode.
        /// </summary>
        private void SetToDay()
        {
            DateTime retDateTime = System.DateTime.Now;
            string m_sQuery = string.Empty;
            DataTable dt = null;

            // 현재의 날짜?시간을 DB에서 확보한다.
            m_sQuery = "SELECT CURDATE() as today";

            dt = GVar.Db.GetDataTable(m_sQuery, true);
            if (dt != null)
            {
                retDateTime = (DateTime)dt.Rows[0]["today"];
            }

            m_DtToday = retDateTime;

            // 과거 날짜 입력 권한 확인: 구매
            if (m_BizMode == BizMode.BUY)
            {
                // Any mode other than BUY, cash book included, uses the SALE permission key below.
                m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_BUY", AuthorityType.VIEW_OR_USE,false, true, false);
            }
            // 과거 날짜 입력 권한 확인: 매출
            else
            {
                m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_SALE", AuthorityType.VIEW_OR_USE,false, true, false);
            }
        }



        /// <summary>
        /// Returns false only when the user lacks past-day permission and the date falls before the
        /// database's today. Example: yesterday without permission gives false, and today gives
        /// true.
        /// </summary>
        private bool CheckChangeDayYn(DateTime _datetime)
        {
            bool bret = true;

            //과거에 등록된 매출/매입전표를 수정하길 원하고
            //오늘이전의 날짜로 변경하려 한다면
            if (m_bPastDayInputYn == false && _datetime < m_DtToday)
            {
                bret = false;
            }

            return bret;
        }

        /// <summary>
        /// Returns false when the linked slip is missing or its customer code, compared as text,
        /// differs from _ccode. Example: slip ccode 15 and row ccode "15" pass.
        /// </summary>
        private bool CheckCustIndex(int _idx, string _ccode)
        {
            bool bret = true;

            string sQuery = string.Empty;

            // -1 or 0 means no slip is linked, so any customer passes.
            if (_idx <= 0)
                return true;

            sQuery = "select s.ccode";

            if (m_BizMode == BizMode.SALE)
                sQuery += " from sale_m as s";
            else
                sQuery += " from buy_m as s";

            sQuery += string.Format(" where s.midx = {0}", _idx);

            // A missing slip row counts as a mismatch.
            DataRow dr = GVar.Db.GetDataRow(sQuery);

            if (dr == null)
                return false;
            else
            {
                if (dr["ccode"].ToString() != _ccode)
                    return false;
            }

            return bret;
        }

        /// <summary>
        /// Recalculates the present balance on each discount change.
        /// </summary>
        private void txtDc_TextChanged(object sender, TextChangedEventArgs e)
        {
            DispTotal_Sub();
        }

        /// <summary>
        /// Present balance is the previous balance minus amount plus discount. Example: before
        /// 300000, amount 100000 and dc 5000 give 195000. The null checks cover TextChanged firing
        /// while the XAML is loaded and the other boxes are not assigned yet.
        /// </summary>
        private void DispTotal_Sub()
        {
            double tot = 0;
            if (this.txtAmount != null && this.txtDc != null && this.txtPresent != null)
            {
                tot = (double.Parse(this.txtAmount.Value.ToString()) + double.Parse(this.txtDc.Value.ToString()));
                DispPresent(tot);
            }
        }

        /// <summary>
        /// Writes the balance remaining after this entry into txtPresent.
        /// </summary>
        private void DispPresent(double _tot)
        {
            this.txtPresent.Text = (double.Parse(txtBefore.Value.ToString()) - _tot).ToString();
        }


        /// <summary>
        /// Deletes the receive row with the given nidx. For each row it writes a log entry, adds
        /// the row's total back to the customer's receivable, updates the office balance when that
        /// addon is on, and then deletes the row with its bank_log code. A failed balance update or
        /// delete stops the loop.
        /// </summary>
        private void DeleteReceive(int _iNidx)
        {
            int customers_code;
            int b_logcode;
            double total;
            DataTable dt = null;
            string sQuery = string.Empty;

            sQuery = "SELECT * FROM receive AS a WHERE a.nidx = " + _iNidx.ToString();

            dt = GVar.Db.GetDataTable(sQuery, true);

            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                // A fresh RecvPayTable is used here; this local hides the field of the same name.
                J3Main.DbObject.RecvPayTable m_dbObject = new J3Main.DbObject.RecvPayTable(GVar.Db);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    customers_code = Int32.Parse(dr["ccode"].ToString());
                    total = Double.Parse(dr["total"].ToString());
                    b_logcode = Int32.Parse(dr["b_logcode"].ToString());

                    // The log entry is written before anything changes, while the row still
                    // exists.
                    m_dbObject.WriteLog(null, BizMode.SALE, 2, Int32.Parse(dr["nidx"].ToString()), 0, DataInputPath.BASIC);

                    if (!Before_Customers_Update(customers_code, total))
                        break;
                    
                    if(GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        DbObject.OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, customers_code, GMod.ConvertToInt(dr["ocode"]), "recvbl", total);
                    }

                    // b_logcode is passed so the delete can deal with the linked bank_log entry.
                    if (!m_dbObject.DeleteRow_Biz(dr["nidx"].ToString(), false, BizMode.SALE, true, b_logcode, false))
                        break;
                }
            }
        }

        /// <summary>
        /// Adds _total back to the customer's cur_recvbl. Example: 200000 plus 100000 gives 300000.
        /// It returns false when no customer row is updated.
        /// </summary>
        bool Before_Customers_Update(int _ccode, double _total)
        {
            string sQuery = string.Empty;

            sQuery = "UPDATE customers SET ";
            sQuery += " cur_recvbl = cur_recvbl + " + _total.ToString();
            // Assigning data_updated to itself keeps MySQL from stamping a new time if that column
            // updates automatically.
            sQuery += " , data_updated = data_updated";
            sQuery += " where code = " + _ccode.ToString();

            if (sQuery != string.Empty)
                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0) return false;

            return true;
        }

        private void dtpTradeDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {

        }

        /// <summary>
        /// Sets the trade date picker to today's local date; it is usable only while chkDealdate is
        /// checked.
        /// </summary>
        private void btnToday_Click(object sender, RoutedEventArgs e)
        {
            if (this.dtpTradeDate.DateTime.ToString() == DateTime.Today.ToString("yyyy-MM"))
            {
                //오늘이 존재하면 return
                return;
            }
            else
            {
                //오늘이 없으면 오늘로 셋팅
                this.dtpTradeDate.DateTime = DateTime.Today;
            }
        }

        /// <summary>
        /// Sets the trade date picker to tomorrow's local date; it is usable only while chkDealdate
        /// is checked.
        /// </summary>
        private void btnTomorrow_Click(object sender, RoutedEventArgs e)
        {
            DateTime date = (dtpTradeDate.DateTime);
            string DateTimeSel = date.ToString();

            DateTime TomorrowDate =DateTime.Today;
            TomorrowDate = TomorrowDate.AddDays(1);


            if (DateTimeSel == TomorrowDate.ToString("yyyy-MM"))
            {
                //내일이 존재하면 return
                return;
            }
            else
            {
                //내일이 없으면 내일로 셋팅
                this.dtpTradeDate.DateTime = DateTime.Today.AddDays(1);
            }

        }

        /// <summary>
        /// The date controls follow the check box. While it is checked, AssignData applies the
        /// picker date to every row instead of each bank_log date.
        /// </summary>
        private void chkDealdate_Click(object sender, RoutedEventArgs e)
        {
            if (chkDealdate.IsChecked == true)
            {
                dtpTradeDate.IsEnabled = true;
                btnToday.IsEnabled = true;
                btnTomorrow.IsEnabled = true;
            }
            else
            { 
                dtpTradeDate.IsEnabled = false;
                btnToday.IsEnabled = false;
                btnTomorrow.IsEnabled = false;
            }
        }
    }
}
