/*
 * Turns a set of selected card log rows into ledger entries, writing receive or payment records
 * with customer account updates, or cashbook rows. The constructor uses the part number, the mode
 * and the log flag to choose the target table, the card log table, and the amount and date columns
 * to read. Window_Loaded loads the log rows, sums their amounts into txtAmount, and loads the
 * target table with key -1 so that its columns are available. On save, AssignData builds one
 * record row per log row, IsValid checks the closing date and past-date permission, and DbInsert
 * writes each row and stamps the matching log row with the new key. The customer lookup and
 * sale-number search fill the balance and related-slip fields that these rows copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using MjLib;
using DevExpress.Data;
using DevExpress.Xpf.Grid;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// <b>CreditRecvPaySaveWindow.cs: 신용카드 수금,지급저장</b>
    /// - 내용: 신용카드 수금,지급저장
    /// </summary>
    public partial class CardRecvPaySaveWindow : Window
    {
        private const int CODE_MAX_LENGTH = 4; 
        /// <summary>
        /// Target table name: "payment" for part 0, "receive" for part 1 and "cashbook" for part 2.
        /// LoadDataTable selects from it.
        /// </summary>
        private String MainTable = String.Empty;

        /// <summary>
        /// Used only for parts 0 and 1. The constructor creates either this object or m_dbObject2,
        /// never both, so the other one stays null.
        /// </summary>
        private RecvPayTable m_dbObject;
        /// <summary>
        /// Used only for part 2, where rows go to the cashbook through InsertRow instead of the
        /// receive/payment path.
        /// </summary>
        private CashBookTable m_dbObject2;
        //프로퍼티
        public SaveWindowDelegate CallerHandler { private get; set; }
        public SaveWindowDelegate DeleteHandler { private get; set; }

        /// <summary>
        /// Holds the rows waiting to be inserted. Its columns come from the select in
        /// LoadDataTable, and AssignData clears and refills it before every save.
        /// </summary>
        private DataTable m_dtTable;            //recv or payment table
        /// <summary>
        /// Card log rows picked by m_sCodes. btnSave_Click pairs the log row at each position with
        /// the record row at the same position, so both tables must keep the same order.
        /// </summary>
        private DataTable m_dtTable_CardLog;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        //생성자 파라미터로 초기화되는 멤버

        int m_iPart;                      //구분 수금(sale)=1, 지급(buy)=0
        /// <summary>
        /// Fixed to BUY or SALE for parts 0 and 1. For part 2 it comes from the constructor
        /// argument, and any value other than SALE, including the default BOTH, takes the buy
        /// branches.
        /// </summary>
        private BizMode m_BizMode;              // BUY or SALE

        /// <summary>
        /// Set by SetToDay from a permission check. When false, CheckChangeDayYn rejects dates
        /// earlier than m_DtToday.
        /// </summary>
        private bool m_bPastDayInputYn = false;
        /// <summary>
        /// Today's date as reported by the database server, or the local clock when that query
        /// returns no table.
        /// </summary>
        private DateTime m_DtToday;
        /// <summary>
        /// Comma-separated card log codes. GetSafeCodeList filters the list down to numbers before
        /// it enters the IN clause of LoadCardLogData.
        /// </summary>
        public String m_sCodes;

        /// <summary>
        /// Set by ReFreshSaleData to the chosen master index, or -1 when nothing matched.
        /// </summary>
        private int m_iMasterIndex;
        /// <summary>
        /// Customer point type set in fbCustomers_AfterFind. AssignData computes a savepoint only
        /// when it equals 1, and only in SALE mode with point management on.
        /// </summary>
        private int m_iPointIndex;

        /// <summary>
        /// Card log table to read and to stamp with linkcode/linktype. It pairs with m_sFieldName
        /// and m_datetime, for example card_buy_log with useamt and usedate.
        /// </summary>
        private String m_sTable = String.Empty;
        /// <summary>
        /// Amount column of m_sTable. It is summed for txtAmount and copied into amount, income or
        /// outlay.
        /// </summary>
        private String m_sFieldName = String.Empty;
        /// <summary>
        /// Date column of m_sTable, copied into dealdate or sdate and then checked by IsValid.
        /// </summary>
        private String m_datetime = String.Empty;

        /// <summary>
        /// In SALE mode, true reads the approval log card_log (authamt, trnsdate) instead of
        /// card_sale_log (rcpscdamt, pymdate).
        /// </summary>
        private bool m_bLogYN;

        /// <summary>
        /// When non-zero, Window_Loaded presets the credit card finder with this code and its name,
        /// except for the receive table.
        /// </summary>
        private int m_iCardcode;
        /// <summary>
        /// <b>CardRecvPaySaveWindow 생성자</b>
        /// - 매개변수없는 생성자는 없음.
        /// <code>PARAM METHOD : public CardRecvPaySaveWindow(int _iPart, String sCodes, int iCardcode = 0, BizMode _bizMode = BizMode.BOTH, bool _logYN = false)
        /// </code>
        /// </summary>
        public CardRecvPaySaveWindow(int _iPart, String sCodes, int iCardcode = 0, BizMode _bizMode = BizMode.BOTH, bool _logYN = false)
        {
            // Must run first, because the branches below write to labFindSale, fbCustomers and
            // fbCreditCard, which come from the XAML.
            InitializeComponent();
            this.m_sCodes = sCodes;
            this.m_iPart = _iPart;
            this.m_bLogYN = _logYN;
            this.m_iCardcode = iCardcode;

            // Part 0 is card purchase payment. Records go to payment, and the amounts are read
            // from card_buy_log.
            if (m_iPart == 0)
            {
                MainTable = "payment";
                m_BizMode = BizMode.BUY;
                this.labFindSale.Content = Properties.Resources.Str05034;  //매입전표
                CustomersFindWindow.Params _buyPam = new CustomersFindWindow.Params("");
                // Limits the customer search to the logged-in user's office and to buy-side
                // customers.
                _buyPam.Ocode = GVar.LoginUser.OfficeCode;
                _buyPam.BizMode = m_BizMode;
                fbCustomers.Parms = _buyPam;                    // BUY customer 설정
                
                CreditCardFindWindow.Params _buyCreditCardPam = new CreditCardFindWindow.Params("");
                _buyCreditCardPam.BizMode = m_BizMode;
                fbCreditCard.Parms = _buyCreditCardPam;

              
                m_sTable = "card_buy_log";
                m_sFieldName = "useamt";
                m_datetime = "usedate";
            }
            else if (m_iPart == 1)
            {
                // Part 1 is card sale receipt into receive. The log table depends on m_bLogYN.
                MainTable = "receive";
                m_BizMode = BizMode.SALE;
                this.labFindSale.Content = Properties.Resources.Str01514;  //매출전표
                CustomersFindWindow.Params _saleCustomerPam = new CustomersFindWindow.Params("");
                _saleCustomerPam.Ocode = GVar.LoginUser.OfficeCode;
                _saleCustomerPam.BizMode = m_BizMode;
                fbCustomers.Parms = _saleCustomerPam;           //SALE customer 설정

                CreditCardFindWindow.Params _saleCreditCardPam = new CreditCardFindWindow.Params("");
                _saleCreditCardPam.BizMode = m_BizMode;
                fbCreditCard.Parms = _saleCreditCardPam;

                // Without the log flag the settled card sale log is read. With it, the branch
                // below reads the approval log.
                if (!this.m_bLogYN)
                {
                    m_sTable = "card_sale_log";
                    m_sFieldName = "rcpscdamt";
                    m_datetime = "pymdate";
                }
                else
                {
                    if (this.m_bLogYN)
                    {
                        m_sTable = "card_log";
                        m_sFieldName = "authamt";
                        m_datetime = "trnsdate";
                    }
                }
            }
            else if (m_iPart == 2)
            {
                // Part 2 writes cashbook rows. No customer finder parameters are set here, because
                // Window_Loaded hides the customer panel for this part.
                MainTable = "cashbook";
                m_BizMode = _bizMode;

                CreditCardFindWindow.Params _saleCreditCardPam = new CreditCardFindWindow.Params("");
                _saleCreditCardPam.BizMode = m_BizMode;
                fbCreditCard.Parms = _saleCreditCardPam;

                // The SALE branch mirrors part 1. Every other mode, BOTH included, reads the card
                // purchase log.
                if (m_BizMode == BizMode.SALE)
                {
                    if (!this.m_bLogYN)
                    {
                        m_sTable = "card_sale_log";
                        m_sFieldName = "rcpscdamt";
                        m_datetime = "pymdate";
                    }
                    else
                    {
                        if (this.m_bLogYN)
                        {
                            m_sTable = "card_log";
                            m_sFieldName = "authamt";
                            m_datetime = "trnsdate";
                        }
                    }
                }
                else
                {
                    m_sTable = "card_buy_log";
                    m_sFieldName = "useamt";
                    m_datetime = "usedate";
                }
            }

            // Only the object matching the part is created. btnSave_Click and DbInsert pick the
            // same one using the same m_iPart test.
            if (m_iPart == 2)
            {
                m_dbObject2 = new CashBookTable(GVar.Db);
            }
            else
            {
                m_dbObject = new RecvPayTable(GVar.Db);
            }

            #region ++++++++++++++++ UI [<<- Global Member Init ->>] +++++++++++++++++++
            // The form config id keys the grid config, so the form config must be read first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);     // form
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());   // grid
            #endregion +++++++++++++++ UI [<<- Global Member Init ->>] ++++++++++++++++++

        }
        /// <summary>
        /// <b>Form Loaded 이벤트핸들러</b>
        /// <code>EVEN METHOD : Window_Loaded(object sender, RoutedEventArgs e)
        /// </code>
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the window when the shared load routine reports failure, before any data is
            // touched.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            // Applies the configured number of decimals to all four amount boxes.
            this.txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtDc.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtPresent.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtBefore.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            // Sets m_DtToday and m_bPastDayInputYn, which IsValid needs at save time.
            SetToDay();

            // Loads the log rows and fills txtAmount with their sum. The window closes if the
            // query fails.
            if (!LoadCardLogData())
            {
                Close();
                return;
            }
            // Key -1 is used only to get the target table's columns into m_dtTable, because
            // AssignData creates its rows with NewRow.
            if (!LoadDataTable("-1"))      //new 
            {
                Close();
                return;
            }

            // For payment and cashbook, a card code passed to the constructor is shown in the card
            // finder along with its name from credit_card.
            if (MainTable != "receive")
            {
                if (m_iCardcode != 0)
                {
                    fbCreditCard.SetTextCode(m_iCardcode, GVar.Db.ExecuteScalar("SELECT c.name FROM credit_card AS c WHERE c.nidx = " + m_iCardcode.ToString(), false));
                }
            }

            // Relabels or hides fields per part. Part 2 hides all four amount panels, because
            // cashbook rows take their amounts straight from the log.
            switch (m_iPart)
            {
                case 0:
                {
                    //원표
                    dpCustomer.Visibility = Visibility.Visible;
                    dpEmployees.Visibility = Visibility.Visible;
                    dpSaleNum.Visibility = Visibility.Visible;
                    dpCasBookAcnt.Visibility = Visibility.Collapsed;
                    
                    // REMARKS
                    this.lblRemarks.Content = Properties.Resources.Str00280;               // 비고
                    // 금액
                    this.lblAmount.Content = Properties.Resources.Str08006;                // 사용금액
                    // 잔액
                    this.lblPresent.Content = Properties.Resources.Str08008;               // 사용가능잔액
                    // 할인액
                    this.lblDc.Content = Properties.Resources.Str06181;                    // 할부개월
                    // 전잔액
                    this.lblBefore.Content = Properties.Resources.Str08002;                // 카드잔액
                }
                break;
                case 1:
                {
                    //원표
                   dpCustomer.Visibility = Visibility.Visible;
                   dpEmployees.Visibility = Visibility.Visible;
                   dpSaleNum.Visibility = Visibility.Visible;
                   dpCasBookAcnt.Visibility = Visibility.Collapsed;
                 
                    // REMARKS
                    this.lblRemarks.Content = Properties.Resources.Str00280;               // 비고
                    // 금액
                    this.lblAmount.Content = Properties.Resources.Str00051;                // 판매금액
                    // 잔액
                    this.lblPresent.Content = Properties.Resources.Str03198;               // 잔액
                    // 할인액
                    this.lblDc.Content = Properties.Resources.Str00073;                    // 봉사료
                    // 전잔액
                    this.lblBefore.Content = Properties.Resources.Str00095;                // 승인금액
                }
                break;
                case 2:
                {
                    //원표
                   dpCustomer.Visibility = Visibility.Collapsed;
                   dpEmployees.Visibility = Visibility.Collapsed;
                   dpSaleNum.Visibility = Visibility.Collapsed;
                   dpCasBookAcnt.Visibility = Visibility.Visible;
                 
                    // REMARKS
                    this.lblRemarks.Content = Properties.Resources.Str01508;               // 적요
                    this.dpAmount.Visibility = Visibility.Collapsed;               // 사용금액
                    // 잔액
                    this.dpPresent.Visibility = Visibility.Collapsed;               // 사용가능잔액
                    // 할인액
                    this.dpDc.Visibility = Visibility.Collapsed;                   // 할부개월
                    // 전잔액
                    this.dpBefore.Visibility = Visibility.Collapsed;               // 카드잔액
                }
                break;
                default:
                    break;
            }

        }

        /// <summary>
        /// <b>Form Closing 이벤트핸들러</b>
        /// <code>EVEN METHOD : Window_Closing(object sender, CancelEventArgs e)
        /// </code>
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hands the form config to the shared closing routine.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Builds the select for the target table. Callers pass "-1", and the key text is appended
        /// to the WHERE clause as given.
        /// </summary>
        private bool LoadDataTable(String _code)
        {
            String strSql = string.Empty;

            if (m_iPart != 2)
            {
                strSql = " select ";
                strSql += " m.nidx, m.dealdate, ";
                strSql += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
                strSql += " m.amount, m.total, m.dc, m.dealtype, ";
                strSql += " m.fee, m.subcode, m.submemo, ";
                strSql += " m.expiredate, m.charge_code, ";
                strSql += " e3.name as charge_name, m.remarks, ";
                strSql += " m.dealidx, m.input_type, ";
                strSql += " m.billnote_code, bi.code as billnote_name, ";
                strSql += " m.card_code, cc.name as card_name, ";
                strSql += " m.bankbook_code, bb.name as bank_name, ";
                strSql += " m.`savepoint`, ";
                strSql += " m.usepoint, ";
                // oldtot and oldpoint are derived columns. They, and the customer balances below,
                // become writable fields of each row built from this table.
                strSql += " m.amount + m.dc + m.usepoint as oldtot, ";
                strSql += " m.usepoint - m.`savepoint` as oldpoint, ";
                strSql += " m.gcode, ct.const_name as const_name, ";
                strSql += " m.accountbook_code,";
                strSql += " m.data_creator, e2.name as data_creator_name, ";
                strSql += " m.data_updater, e3.name as data_updater_name, ";
                strSql += " m.data_updated, m.data_created,";
                // Both balances are returned as net values. For example, cur_arrear 300 and
                // cur_recvbl 1000 come back as cur_arrear -700 and cur_recvbl 700. DbInsert later
                // overwrites one of them per row.
                strSql += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype, ";
                strSql += " m.b_logcode";

                // These columns exist only for SALE. AssignData assigns them only in SALE mode, so
                // the two conditions must stay the same.
                if (m_BizMode == BizMode.SALE)
                {
                   
                    strSql += " ,m.ret_pair_nidx, m.approvaltype, m.changemoney";
                }
                strSql += " from " + MainTable + " m ";
                strSql += " inner join customers c on m.ccode = c.code ";
                strSql += " left join employees e1 on m.data_updater = e1.code ";
                strSql += " left join employees e2 on m.data_creator = e2.code ";
                strSql += " left join employees e3 on m.charge_code = e3.code ";

                strSql += " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
                strSql += " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
                strSql += " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
                strSql += " LEFT JOIN constrt ct ON m.gcode = ct.code ";

                strSql += " where m.nidx = " + _code;
            }
            else
            {
                // Cashbook select. Its key column is code, which is why DbInsert reads "code"
                // instead of "nidx" for part 2.
                strSql = "";

                strSql += "SELECT code, ocode, sdate, ctype, subcode, acntcode, detail, income, outlay, uname, cname";
                strSql += " , transfer, profit_yn, input1_type, b_logcode, data_created, data_creator, data_updater, data_updated";
                strSql += " FROM " + MainTable;
                strSql += " WHERE code = " + _code;
            }


            // A null table is treated as failure, and Window_Loaded then closes the window.
            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);
            if (m_dtTable == null) return false;

            return true;
        }
        private bool LoadCardLogData()
        {
            String strSql = String.Empty;

            // The column list must fit the table that the constructor put in m_sTable. The SALE
            // lists depend on m_bLogYN just as the constructor does.
            if (m_BizMode == BizMode.SALE)
            {
                if (!this.m_bLogYN)
                {
                    strSql = "SELECT a.code, a.pymdate, a.cardco, a.merno, a.stlbankcd, a.stlacctno, a.pcacnt, a.pcaamt, a.rsvamt, a.etcamt, a.rcpscdamt, a.linkcode, a.linktype, a.data_creator, a.data_updated, a.data_updater";
                }
                else
                {
                    if (this.m_bLogYN)
                    {
                        strSql = "SELECT a.code, a.authno, a.authclassnm, a.trnsdate, a.trnstime, a.cardnm, a.afficardnm, a.cardno, a.authamt, a.instrmnm, a.merno, a.linkcode, a.linktype, a.data_creator, a.data_updated, a.data_updater";
                    }
                }
            }
            else
            {
                // Column list for the card purchase log. It ends with an empty chk column.
                strSql = "SELECT a.code, a.usedate, a.usetime, a.usedis, a.instrmmon, a.useamt, a.franname, a.regnum, a.tip, a.fxuse, a.purdis, reqdate, a.regno, a.surtax, a.fxamt, a.fxkoramt";
                strSql += ", a.workkind, a.regnum2, a.addr1, a.addr2, a.tel, a.fxname, a.workcode, a.prename, a.fxcode, a.fxdate, a.appnum, a.cardnum, a.instrmnm, a.linkcode, a.linktype, '' AS chk";
            }

            strSql += " FROM " + this.m_sTable + " AS a";
            strSql += " WHERE ";
            // Only numeric codes from m_sCodes reach the IN list.
            strSql += " code in (" + GetSafeCodeList(m_sCodes) + ")";


            m_dtTable_CardLog = GVar.Db.GetDataTable(strSql, true, false);
            if (m_dtTable_CardLog == null) return false;

            // Sums the amount column of every log row. For example, rows of 10000 and 2500 give
            // 12500. Each value is read with double.Parse on its text form.
            double _amount = 0.0;
            foreach (DataRow dr in m_dtTable_CardLog.Rows)
            {
                _amount += double.Parse(dr[m_sFieldName].ToString());
            }

            // The sum is shown in txtAmount, which DispTotal_Sub adds to txtDc to compute the
            // remaining balance.
            txtAmount.Text = _amount.ToString();

            return true;
        }

        /// <summary>
        /// <b>코드 목록에서 숫자 코드만 남김</b>
        /// </summary>
        private static String GetSafeCodeList(String _codes)
        {
            // Keeps only items that parse as long after trimming spaces and single quotes. For
            // example, "12, '34',x" becomes "12,34". Returns an empty string when nothing parses.
            List<String> _list = new List<String>();
            foreach (String _item in (_codes ?? String.Empty).Split(','))
            {
                long _value;
                if (long.TryParse(_item.Trim().Trim('\''), out _value))
                {
                    _list.Add(_value.ToString());
                }
            }
            return String.Join(",", _list.ToArray());
        }

        private bool AssignData()
        {
            // m_dtTable Clear
            m_dtTable.Clear();

            // Builds one target row per log row, in log order, which btnSave_Click relies on when
            // pairing by index.
            foreach (DataRow dr in m_dtTable_CardLog.Rows)
            {
                DataRow newRow = m_dtTable.NewRow();
                if (m_iPart != 2)
                {
                    // Fields of the receive/payment row. The amount is copied unchanged from the
                    // log amount column.
                    newRow["dealtype"] = 1;
                    newRow["amount"] = dr[m_sFieldName];
                    newRow["dc"] = (m_dtTable.Rows.Count == 0) ? double.Parse(this.txtDc.Value.ToString()) : 0.0;
                    // total is amount plus the value typed in txtDc. For an amount of 10000 and
                    // 500 in txtDc, total is 10500. The txtDc value is added to the first card
                    // row only.
                    newRow["total"] = GMod.ConvertToDouble(newRow["amount"]) + GMod.ConvertToDouble(newRow["dc"]);
                    // Fee and points start at zero. A savepoint is set further down only for SALE
                    // with point management on.
                    newRow["fee"] = 0;

                    newRow["savepoint"] = 0;
                    newRow["usepoint"] = 0;

                    // The customer code comes from the finder. btnSave_Click has already rejected
                    // an empty code for these parts.
                    newRow["ccode"] = fbCustomers.Code;
                    
                    newRow["ocode"] = GVar.LoginUser.OfficeCode;

                    //카드일자 클라이언트에서 설정
                    newRow["dealdate"] = dr[m_datetime];

                    //카드사코드
                    newRow["card_code"] = fbCreditCard.Code;
                    
                    // 거래담당자
                    if (fbEmployees.Code != "")
                    {
                        // Falls back to 0 when no employee is selected.
                        newRow["charge_code"] = fbEmployees.Code;
                    }
                    else
                    {
                        newRow["charge_code"] = 0;
                    }
                    //관련전표번호
                    if (txtSaleNum.Text != "")
                    {
                        // The related slip number is the midx that ReFreshSaleData put into
                        // txtSaleNum. When the box is empty it is stored as a database null.
                        newRow["dealidx"] = txtSaleNum.Text;
                    }
                    else
                    {
                        newRow["dealidx"] = DBNull.Value;
                    }

                    newRow["data_creator"] = GVar.LoginUser.UserCode;
                    newRow["data_creator_name"] = GVar.LoginUser.UserName;
                    newRow["data_updater"] = GVar.LoginUser.UserCode;
                    newRow["data_updater_name"] = GVar.LoginUser.UserName;
                    // Marks the row as created from the card log.
                    newRow["input_type"] = DataInputPath.CARDLOG;

                    // 계정원장
                    newRow["subcode"] = fbCreditCard.Code;

                    // REMARKS
                    newRow["submemo"] = txtRemarks.Text;
                    newRow["remarks"] = txtRemarks.Text;

                    // 결산구분
                    newRow["gcode"] = 0;

                    // Keeps the log row's code on the record, alongside the linkcode that DbInsert
                    // writes back into the log.
                    newRow["b_logcode"] = dr["code"];

                    // 낙전, 처리구분 ============================================================================
                    if (m_BizMode == BizMode.SALE)
                    {
                        newRow["ret_pair_nidx"] = 0;
                        newRow["approvaltype"] = 0;
                        newRow["changemoney"] = 0;

                        // The savepoint is the log amount times the customer's save rate percent,
                        // rounded. For example, 10000 at a rate of 1.5 gives 150. Math.Round here
                        // rounds halves to the nearest even number.
                        if (GVar.ConfigDB.AddonPointManage)
                        {
                            double _sRate = 0.0, _uRate = 0.0;

                            if (m_iPointIndex == 1)     // main point rate
                            {
                                // The customer code is parsed with int.Parse.
                                PointEditTable.GetCustomerPointRate(GVar.Db, int.Parse(fbCustomers.Code), out _sRate, out _uRate);
                                // savepoint
                                newRow["savepoint"] = Math.Round(GMod.ConvertToDouble(dr[m_sFieldName]) * (_sRate / 100));
                            }
                        }
                    }

                    // Ends the receive/payment branch with an empty user type.
                    newRow["userstype"] = "";
                }
                else
                {
                    // Fields of the cashbook row. The card becomes the subcode, and the account
                    // comes from fbCashBookAcnt.
                    newRow["ocode"] = GVar.LoginUser.OfficeCode;
                    newRow["sdate"] = dr[m_datetime];       //카드 거래일시
                    newRow["ctype"] = 1;
                    newRow["subcode"] = fbCreditCard.Code;    //계정원장 거래처
                    newRow["acntcode"] = fbCashBookAcnt.Code;
                    // A sale amount is booked as income and any other mode as outlay. The other
                    // column is left unset.
                    if (m_BizMode == BizMode.SALE)
                    {
                        newRow["income"] = dr[m_sFieldName];
                    }
                    else
                    {
                        newRow["outlay"] = dr[m_sFieldName];
                    }
                    newRow["uname"] = "";
                    newRow["cname"] = "";
                    newRow["transfer"] = 0;
                    // Cashbook rows are stored as non-transfer, with profit_yn "0" and the
                    // card-log input path.
                    newRow["profit_yn"] = "0";
                    newRow["input1_type"] = DataInputPath.CARDLOG;
                    newRow["b_logcode"] = dr["code"];
                    newRow["detail"] = txtRemarks.Text;
                    newRow["data_creator"] = GVar.LoginUser.UserCode;
                    newRow["data_updater"] = GVar.LoginUser.UserCode;
                }

                m_dtTable.Rows.Add(newRow);
                
            }


            return true;
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Puts focus on the save button, so that it sits there even when save is triggered
            // from the F2 key.
            if (!this.btnSave.IsFocused) this.btnSave.Focus();

            if (m_iPart != 2)
            {
                // Parts 0 and 1 require both a customer and a card before any row is built.
                if (fbCustomers.Code == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05026);
                    fbCustomers.Focus();
                    return;
                }

                if (fbCreditCard.Code == string.Empty)
                {
                    MessageBox.Show("카드 정보를 입력해주시기 바랍니다.");
                    fbCreditCard.Focus();
                    return;
                }
            }
            else
            {
                // Part 2 requires a cashbook account instead.
                if (fbCashBookAcnt.Code == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05025);
                    fbCustomers.Focus();
                    return;
                }
                
            }
            
            // AssignData must run before IsValid, because IsValid reads the date column of the
            // rows it builds.
            if (!AssignData()) return;

            if (!IsValid()) return;
            
           int index = 0;

           // A one-row copy of the schema passed to SetAccount, so the account update handles one
           // record per call.
           DataTable dtEach = m_dtTable.Clone();

            foreach (DataRow dr in m_dtTable.Rows)
            {
                dtEach.Clear();

                // DB INSERT
                // - RecvPay, receive, cashbook
                if (!DbInsert(dr, m_dtTable_CardLog.Rows[index]["code"].ToString()))
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }


                // Account updates apply only to receive/payment. The row is copied after DbInsert
                // has filled its balance column.
                if (m_iPart < 2)
                {
                    dtEach.Rows.Add(dr.ItemArray);
                    m_dbObject.SetAccount(GVar.Db, dtEach, m_BizMode, SaveMode.ADDNEW, -1, false, false);
                }

                index++;
            }

            // Shows a short success message on the owner window, then sets DialogResult to true so
            // the dialog returns to its caller.
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            DialogResult = true;
        }

        private bool IsValid()
        {
            string strMsg = string.Empty;
            string dateFld = string.Empty;

            // Cashbook rows keep their date in sdate. The other tables use dealdate.
            if (m_iPart == 2)
            {
                dateFld = "sdate";
            }
            else
            {
                dateFld = "dealdate";
            }

            foreach (DataRow dr in m_dtTable.Rows)
            {

                // 마감 확인
                DateTime _date = Convert.ToDateTime(dr[dateFld]);
                // A date on or before the last closing date is rejected, and a date equal to the
                // closing date counts as closed too.
                if (DateTime.Compare(_date, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    strMsg = string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate);
                    System.Windows.MessageBox.Show(strMsg, Properties.Resources.Str01055);
                    return false;
                }


                // The past-date rule is applied only to receive/payment rows. Cashbook rows are
                // checked against the closing date alone.
                if (m_iPart != 2)
                {
                    // 과거 날짜에 전표 입력 제어
                    if (!CheckChangeDayYn(_date))
                    {
                        if (m_BizMode == BizMode.SALE)
                        {
                            strMsg = Properties.Resources.Str05032;    // 수금처리권한이 없습니다. 과거일자로는 수금처리를 할 수 없습니다.
                        }
                        else // BUY
                        {
                            strMsg = Properties.Resources.Str05053;    // 지급처리권한이 없습니다. 과거일자로는 지급처리를 할 수 없습니다.
                        }
                        System.Windows.MessageBox.Show(strMsg, Properties.Resources.Str05033);     // 거래처 미지정
                        return false;
                    }

                }
            }

            return true;
        }
        /// <summary>
        /// Returns the customer's open balance: cur_recvbl for SALE and cur_arrear otherwise.
        /// Unlike LoadDataTable, these are the raw column values, not netted.
        /// </summary>
        private double GetRecvPayPrice(String _code)
        {
            String _strSql;
            double _nArrear = 0.0, _nRecvbl = 0.0, _nPosition = 0.0;
            int _n = 0;

            // An empty code becomes -1. The code is then parsed with int.Parse, and a customer
            // lookup with no rows returns 0.
            if (_code == "") _code = "-1";

            _strSql = " SELECT a.cur_arrear, a.cur_recvbl FROM customers as a";
            _strSql += " WHERE a.code = " + int.Parse(_code).ToString();

            DataTable _dt = GVar.Db.GetDataTable(_strSql, true, false);
            if (_dt.Rows.Count > 0)
            {
                DataRow _dr = _dt.Rows[_n];
                _nArrear = double.Parse(_dr["cur_arrear"].ToString());    // 외상매입금(잔액)(미지급액)
                _nRecvbl = double.Parse(_dr["cur_recvbl"].ToString());    // 외상매출금(잔액)(미수금액)
                if (m_BizMode == BizMode.SALE)
                {
                    _nPosition = _nRecvbl;
                }
                else
                {
                    _nPosition = _nArrear;
                }
            }
            else
            {
                _nPosition = 0.0;
            }

            return _nPosition;
        }
        /// <summary>
        /// Inserts one record, then links the source log row to it. Returns false if either step
        /// fails.
        /// </summary>
        private bool DbInsert(DataRow _dr, String _cardlinkcode)
        {
            string strKeyField = String.Empty;

            if (m_iPart != 2)
            {
                strKeyField = "nidx";

                if (m_BizMode == BizMode.SALE)
                {
                    // In SALE mode the stored balance is txtBefore minus the row total. For
                    // example, 50000 before and a total of 10500 gives 39500. Every row starts
                    // from the same txtBefore value.
                    _dr["cur_recvbl"] = double.Parse(this.txtBefore.Value.ToString()) - ((double)_dr["total"]);
                }
                else
                {
                    // In buy mode the balance is read fresh from the customer table for each row
                    // and reduced by the row total.
                    _dr["cur_arrear"] = GetRecvPayPrice(fbCustomers.Code) - ((double)_dr["total"]);
                }

                // The key column read below must hold the new record's key after this call.
                if (!m_dbObject.InsertRow_Biz(_dr, true, m_BizMode, true))
                    return false;

            }
            else
            {
                strKeyField = "code";

                if(!m_dbObject2.InsertRow(_dr, true))
                    return false;
            }

            string strUpdate = String.Empty;
            // Writes the new key and the part number into the log row, so the log shows which
            // table it was posted to: 0 payment, 1 receive, 2 cashbook.
            strUpdate = "UPDATE " + m_sTable + " SET linkcode = " + _dr[strKeyField].ToString() + ", linktype = " + m_iPart.ToString();
            strUpdate += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
            strUpdate += " WHERE code = " + _cardlinkcode;

            // An update that touches no rows counts as failure, and btnSave_Click stops at that
            // row.
            if (GVar.Db.ExecuteNonQuery(strUpdate) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// <b>거래처 찾기(선택) 버튼의 Click 후 발생</b>
        /// <code>EVEN METHOD : fbCustomers_AfterFind(object sender, bool succ)
        ///                   Click 이벤트 => sender as Control; succ = Click 성공 여부
        /// </code>
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // On a successful pick, reads the point type when point management is on, shows the
            // customer's balance in txtBefore and recomputes the remainder.
            if (succ)
            {
                if (GVar.ConfigDB.AddonPointManage)
                {
                    m_iPointIndex = PointEditTable.GetPointType(GVar.Db, int.Parse(fbCustomers.Code.ToString()));
                }
                else
                {
                    m_iPointIndex = 0;
                }

                this.txtBefore.Text = GetRecvPayPrice(fbCustomers.Code).ToString();

                DispTotal_Sub();
            }
            else
            {
                // A failed or cleared pick resets the point type and both balance boxes to 0.
                m_iPointIndex = 0;
                this.txtBefore.Text = "0";
                this.txtPresent.Text = "0";
            }
        }

        /// <summary>
        /// <b>Form KeyDown 이벤트핸들러</b>
        /// <code>EVEN METHOD : Window_PreviewKeyDown(object sender, KeyEventArgs e)
        /// </code>
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as a click on save, but only while the save button is
            // enabled.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {

                if (this.btnSave.IsEnabled == true)
                {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;
                }                
            }

        }

         /// <summary>
        /// <b>Form Rendered 이벤트핸들러</b>
        /// <code>EVEN METHOD : Window_ContentRendered(object sender, EventArgs e)
        /// </code>
        /// </summary>
         private void Window_ContentRendered(object sender, EventArgs e)
         {
             // Cashbook entries start in the card finder, because the customer panel is hidden for
             // part 2.
             if (m_iPart == 2)
             {
                 this.fbCreditCard.Focus();
             }
             else
             {
                 fbCustomers.Focus();
             }
             
         }
        /// <summary>
        /// Lets the user pick a sale or purchase slip. A slip already referenced by a receive or
        /// payment record is refused with a message.
        /// </summary>
        private void btnFindSaleNum_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataTable dtTableFind;

            SaleFindWindow _wnd = new SaleFindWindow(m_BizMode, -1);

            // The search window is prefilled with the current deal number and customer.
            _wnd.txtDealListNum.Text = txtDealNum.Text;
            if (fbCustomers.Code != "")
            {
                _wnd.fbCustomer.SetTextCode(fbCustomers.Code, fbCustomers.Text);
            }

            _wnd.Owner = this.Owner;
            if (_wnd.ShowDialog() == true && _wnd.ResultMasterIdx > 0)
            {          
                // A non-empty result means some record already has this slip as its dealidx.
                dtTableFind = CheckDataTable(_wnd.ResultMasterIdx).Copy();
                if (dtTableFind != null && dtTableFind.Rows.Count != 0)
                {
                    if (m_BizMode == BizMode.SALE)
                    {
                        MessageBox.Show(Properties.Resources.Str05054, Properties.Resources.Str01055);
                    }
                    else if (m_BizMode == BizMode.BUY)
                    {
                        MessageBox.Show(Properties.Resources.Str05052, Properties.Resources.Str01055);
                    }
                }
                else
                {
                    ReFreshSaleData(_wnd.ResultMasterIdx);
                }
            }
        }
        /// <summary>
        /// Finds receive or payment records whose dealidx equals the given master index, choosing
        /// the table by the mode.
        /// </summary>
        private System.Data.DataTable CheckDataTable(int _iKey)
        {
            String strSql;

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

            return GVar.Db.GetDataTable(strSql, true, false);
        }

        /// <summary>
        /// Loads the sale or purchase master with the given midx and copies its deal number, midx
        /// and customer into the form. With no match it clears those fields and returns false.
        /// </summary>
        private bool ReFreshSaleData(int _masterIndex)
        {
            DataTable _dt = null;
            DataRow _dataRow = null;

            StringBuilder mySql = new StringBuilder();

            mySql.Append("select s.*, c.comp_name, c.comp_alias ");

            if (m_BizMode == BizMode.SALE)
                mySql.Append(" from sale_m as s");
            else
                mySql.Append(" from buy_m as s");

            mySql.Append(" inner join customers as c on s.ccode = c.code");
            mySql.AppendFormat(" where s.midx = {0}", _masterIndex);

            String strSql = mySql.ToString();

            _dt = GVar.Db.GetDataTable(strSql, true, false);
            if (_dt == null) return false;

            if (_dt.Rows.Count == 0)
            {
                // Resets the master index and both slip fields when nothing matched.
                m_iMasterIndex = -1;
                txtDealNum.Text = "";
                txtSaleNum.Text = "";
                if (txtSaleNum.Text != "")
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, _masterIndex));

                return false;
            }

            _dataRow = _dt.Rows[0];
            m_iMasterIndex = _masterIndex;
            txtDealNum.Text = _dataRow["dealnum"].ToString();
            txtSaleNum.Text = (_dataRow["midx"]).ToString();

            //거래처
            fbCustomers.SetTextCode(_dataRow["ccode"], _dataRow["comp_name"]);           
            
            return true;
        }

      

        private void btnFindSaleCancel_Click(object sender, RoutedEventArgs e)
        {
            // Passing -1 clears the slip fields whenever no master row has that index.
            ReFreshSaleData(-1);
        }


        private void SetToDay()
        {
            DateTime _curTime = DateTime.Now;
            String strSql = String.Empty;
            DataTable _dt = null;

            // CURDATE gives the server's date with no time part. Past-date checks compare against
            // the server date, not the client's clock.
            strSql = "SELECT CURDATE() as today";

            _dt = GVar.Db.GetDataTable(strSql, true, false);
            if (_dt != null)
            {
                _curTime = (DateTime)_dt.Rows[0]["today"];
            }

            m_DtToday = _curTime;

            // The permission name depends on the mode. A BUY mode checks the buy key, and every
            // other mode checks the sale key.
            if (m_BizMode == BizMode.BUY)
            {
                 m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_BUY", AuthorityType.VIEW_OR_USE, false, true, false);
            }
            else
            {
                 m_bPastDayInputYn = GVar.Auth.CheckAuth("RecvPayPastDay_SALE", AuthorityType.VIEW_OR_USE, false, true, false);
            }
           
        }

        /// <summary>
        /// Returns false only when past-date input is not allowed and the date is before m_DtToday.
        /// Any time on the current day passes, because m_DtToday is at midnight.
        /// </summary>
        private bool CheckChangeDayYn(DateTime _datetime)
        {
            bool _bResult = true;

            if (m_bPastDayInputYn == false)
            {
                if (_datetime < m_DtToday)
                {
                    _bResult = false;
                }
            }

            return _bResult;
        }

        /// <summary>
        /// Every edit of the extra amount recomputes the remaining balance.
        /// </summary>
        private void txtDc_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            DispTotal_Sub();
        }

        /// <summary>
        /// <b>합계(잔액) 출력</b>
        /// </summary>
        private void DispTotal_Sub()
        {
            // Adds the amount and the extra value, then passes the total on to DispPresent.
            double _tot = 0.0;

            // The null checks cover TextChanged events raised while the XAML is still loading,
            // before all the boxes exist.
            if (txtAmount != null && txtDc != null && txtPresent != null)
            {
                _tot =  double.Parse(this.txtAmount.Value.ToString()) + double.Parse(this.txtDc.Value.ToString());
                DispPresent(_tot);
            }
        }
        /// <summary>
        /// <b>합계(잔액) 출력</b>
        /// </summary>
        private void DispPresent(double _tot)
        {
            // Remaining balance = previous balance - total. For example, 50000 before, with amount
            // 10000 and extra 500, shows 39500.
            this.txtPresent.Text = (double.Parse(this.txtBefore.Value.ToString()) - _tot).ToString();
        }

        private enum ReceiveTaxType : int
        {
            NONE = 0,
            ISSUED = 1,
        }

    }
}
