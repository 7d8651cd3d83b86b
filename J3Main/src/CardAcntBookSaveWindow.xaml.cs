/*
 * Turns one imported card transaction log row into a two-line double-entry journal voucher. The
 * constructor chooses purchase mode (part 0) or sales mode; in sales mode it also chooses whether
 * the source is card_sale_log or card_log. Window_Loaded then reads the log row for m_sCodes into
 * m_dtTable_CardLog. On save, empty schema tables for accountbook_m and accountbook_d are fetched
 * and a master row is filled and inserted to get its midx. A debit and credit detail pair is then
 * inserted against that master, and the log row is stamped with linkcode = midx and linktype 3.
 * Choosing a customer shows its account name and current balance.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.Modules;
using MjWpfForms;
using System.ComponentModel;
using J3Main.UserControls;
using J3Main.DbObject;
using System.Windows.Media.Animation;
using J3Main.Properties;


namespace J3Main
{
    /// <summary>
    /// CardAcntBookSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CardAcntBookSaveWindow : System.Windows.Window
    {
        public SaveWindowDelegate CallerHandler { private get; set; }
        public SaveWindowDelegate DeleteHandler { private get; set; }

        #region PARTS
        private const int CODE_MAX_LENGTH = 4;              // 코드 최대 길이와 동일해야 함
        private const string MST_TABLE_NAME = "accountbook_m";
        private const string DET_TABLE_NAME = "accountbook_d";
        /// <summary>
        /// MainTable is "payment" in purchase mode and "receive" in part 1. In the shown code it is
        /// only tested in Window_Loaded, where "receive" skips the card company preset.
        /// </summary>
        private string MainTable = string.Empty;
        private string m_sSaleBuyTableName = string.Empty;
        private string m_sSaleBuyTableName_d = string.Empty;
        private AccountBookMstTable m_dbMst;
        private AccountBookDetTable m_dbDet;

        /// <summary>
        /// Both tables are refilled on every save click from an empty midx = -1 query, so they hold
        /// only the rows built for the current save. The master is Rows[0]; the details are Rows[0]
        /// for the debit and Rows[1] for the credit.
        /// </summary>
        private DataTable m_dtTableMst;
        private DataTable m_dtTableDet;
        /// <summary>
        /// Every later read uses only Rows[0], so the first row returned for m_sCodes is the one
        /// journaled and linked.
        /// </summary>
        private DataTable m_dtTable_CardLog;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// 0 selects purchase mode against card_buy_log. Any other value takes the sales branches
        /// in the SQL and row-filling code, though only 1 sets MainTable and the card finder
        /// parameters in the constructor.
        /// </summary>
        private int m_iPart = 0;
        /// <summary>
        /// Consulted only in sales mode: false reads card_sale_log with pymdate and rcpscdamt, and
        /// true reads card_log with trnsdate and authamt.
        /// </summary>
        private bool m_bLogYN = false;
        /// <summary>
        /// Placed unquoted after "a.code =" in the load query, so it must already be a literal that
        /// the database can compare with the code column.
        /// </summary>
        public string m_sCodes = string.Empty;
        private int m_iCardcode = 0;
        private enum ReceiveTaxType : int
        {
            NONE = 0,
            ISSUED
        }

        #endregion
        /// <summary>
        /// A card code of 0 means no card company is preselected. The finder's BizMode follows the
        /// part, so card searches match either purchase or sales cards.
        /// </summary>
        public CardAcntBookSaveWindow(int _iPart, string sCodes, int cardcode = 0, bool _logYN = false)
        {
            InitializeComponent();

            m_sCodes = sCodes;

            m_iPart = _iPart;
            m_bLogYN = _logYN;
            m_iCardcode = cardcode;

            switch (m_iPart)
            {
                case 0:
                    MainTable = "payment";
                    m_sSaleBuyTableName = "buy_m";
                    m_sSaleBuyTableName_d = "buy_d";
                    CreditCardFindWindow.Params paramsBuy = new CreditCardFindWindow.Params("");
                    paramsBuy.BizMode = BizMode.BUY;
                    fbCreditCard.Parms = paramsBuy;
                    break;

                case 1:
                    MainTable = "receive";
                    m_sSaleBuyTableName = "sale_m";
                    m_sSaleBuyTableName_d = "sale_d";
                    CreditCardFindWindow.Params paramsSale = new CreditCardFindWindow.Params("");
                    paramsSale.BizMode = BizMode.SALE;
                    fbCreditCard.Parms = paramsSale;
                    break;
            }
            

            m_dbMst = new AccountBookMstTable(GVar.Db);
            m_dbDet = new AccountBookDetTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Needs m_cfgForm first, because the grid configuration is looked up by the form
            // configuration's ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region WINDOW EVENTS
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // 고객
            AcntCustomersFindWindow.Params customersParams = new AcntCustomersFindWindow.Params("");
            // Customer searches are limited to the login user's office. After that, unless
            // MainTable is "receive", a non-zero card code presets the card box with that code and
            // with the name read from credit_card.
            customersParams.Ocode = GVar.LoginUser.OfficeCode;
            this.fbAcntCustomer.Parms = customersParams;

            //  카드사 정보
            if (MainTable != "receive" && m_iCardcode != 0)
                fbCreditCard.SetTextCode(m_iCardcode, GVar.Db.ExecuteScalar("SELECT c.name FROM credit_card AS c WHERE c.nidx = " + m_iCardcode, false));

            // Only a null table closes the window. A query that matches no row still returns a
            // table, so the window stays open.
            if (!LoadCardLogData())
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Builds the column list for the selected log table, appends FROM and a filter on a.code =
        /// m_sCodes, and loads the result. It returns false only when GetDataTable yields null.
        /// </summary>
        private bool LoadCardLogData()
        {
            string sSql = string.Empty;
            string sTable = string.Empty;

            // 매입여부
            if (m_iPart == 0)
            {
                // Purchase mode ignores m_bLogYN, and only this branch adds the constant '' AS chk
                // column.
                sSql = "SELECT a.code, a.usedate, a.usetime, a.usedis, a.instrmmon, a.useamt, a.franname, a.regnum, a.tip, a.fxuse, a.purdis";
                sSql += ", reqdate, a.regno, a.surtax, a.fxamt, a.fxkoramt";
                sSql += ", a.workkind, a.regnum2, a.addr1, a.addr2, a.tel, a.fxname, a.workcode, a.prename, a.fxcode, a.fxdate, a.appnum, a.cardnum, a.instrmnm, a.linkcode, a.linktype";
                sSql += ", '' AS chk";
                sTable = "card_buy_log";
            }
            else if(m_bLogYN == false)
            {
                sSql = "SELECT a.code, a.pymdate, a.cardco, a.merno, a.stlbankcd, a.stlacctno, a.pcacnt, a.pcaamt, a.rsvamt, a.etcamt, a.rcpscdamt";
                sSql += ", a.linkcode, a.linktype, a.data_creator, a.data_updated, a.data_updater";
                sTable = "card_sale_log";
            }
            else if(m_bLogYN == true)
            {
                sSql = "SELECT a.code, a.authno, a.authclassnm, a.trnsdate, a.trnstime, a.cardnm, a.afficardnm, a.cardno, a.authamt, a.instrmnm, a.merno";
                sSql += ", a.linkcode, a.linktype, a.data_creator, a.data_updated, a.data_updater";
                sTable = "card_log";
            }

            sSql += " FROM " + sTable + " AS a ";
            sSql += " WHERE ";

            // 조건
            sSql += " a.code = " + m_sCodes;

            // 반환
            m_dtTable_CardLog = GVar.Db.GetDataTable(sSql, true, false);

            if (m_dtTable_CardLog == null)
                return false;

            return true;
        }

        /// <summary>
        /// Creates one master row from the schema loaded in btnSave_Click and adds it to
        /// m_dtTableMst. midx is left unset here and is read back from this row after InsertRow.
        /// The method always returns true.
        /// </summary>
        private bool AssignData_Mst()
        {
            DataRow dr = m_dtTableMst.NewRow();

            // The voucher date is the log's own transaction date: usedate for purchases, pymdate
            // for card_sale_log and trnsdate for card_log.
            if (m_iPart == 0)
                dr["dealdate"] = m_dtTable_CardLog.Rows[0]["usedate"];
            else
            {
                if (m_bLogYN == false)
                    dr["dealdate"] = m_dtTable_CardLog.Rows[0]["pymdate"];
                else if(m_bLogYN == true)
                    dr["dealdate"] = m_dtTable_CardLog.Rows[0]["trnsdate"];

            }

            dr["ocode"] = GVar.LoginUser.OfficeCode;
            dr["remarks"] = "";
            // Tags the row as created from a card log and records the login user as both creator
            // and updater; the detail rows get the same tags.
            dr["input_type"] = (int)DataInputPath.CARDLOG;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            m_dtTableMst.Rows.Add(dr);
            return true;
        }

        /// <summary>
        /// Adds exactly two detail rows under _iMidx, a debit and a credit for the same log amount,
        /// so the voucher balances. In purchase mode the debit goes to the chosen account and
        /// customer, and the credit goes to account 25300 against the card's account customer. In
        /// sales mode the debit goes to 12000 against the card's account customer, and the credit
        /// goes to the chosen account and customer. Example: a purchase with useamt 55000 gives
        /// dr_amt 55000 on fbAcntCode and cr_amt 55000 on 25300.
        /// </summary>
        private bool AssignData_Det(int _iMidx, string _sCardCustCode, string sCardCustName)
        {
            int iSeq = 0;

            // 1: 차변
            DataRow dr = m_dtTableDet.NewRow();
            dr["midx"] = _iMidx;
            dr["seq"] = iSeq;
            dr["slip_type"] = AccountBookType.Debit;
            
            if (m_iPart == 0)
            {
                dr["account_code"] = this.fbAcntCode.Code;
                dr["ac_ccode"] = this.fbAcntCustomer.Code;
                dr["brief_cont"] = sCardCustName;
                dr["dr_amt"] = m_dtTable_CardLog.Rows[0]["useamt"];
            }
            else
            {
                dr["account_code"] = "12000";
                dr["ac_ccode"] = _sCardCustCode;
                dr["brief_cont"] = this.fbAcntCustomer.Text;

                if (m_bLogYN == false)
                    dr["dr_amt"] = m_dtTable_CardLog.Rows[0]["rcpscdamt"];
                else
                    dr["dr_amt"] = m_dtTable_CardLog.Rows[0]["authamt"];
            }

            // The memo is appended in parentheses, so a name "Card A" with memo "fuel" becomes
            // "Card A (fuel)". An empty memo leaves the text unchanged.
            if (this.txtBrief.Text != "")
                dr["brief_cont"] += " (" + this.txtBrief.Text + ")";

            dr["input_type"] = (int)DataInputPath.CARDLOG;
            dr["charge_code"] = 0;
            dr["dept_code"] = 0;
            dr["is_cash_side"] = 0;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            m_dtTableDet.Rows.Add(dr);

            // 2: 대변
            dr = m_dtTableDet.NewRow();
            dr["midx"] = _iMidx;
            dr["seq"] = iSeq;
            dr["slip_type"] = AccountBookType.Credit;

            if (m_iPart == 0)
            {
                dr["account_code"] = "25300";
                dr["ac_ccode"] = _sCardCustCode;
                dr["brief_cont"] = this.fbAcntCustomer.Text;

                dr["cr_amt"] = m_dtTable_CardLog.Rows[0]["useamt"];
            }
            else
            {
                dr["account_code"] = this.fbAcntCode.Code;
                dr["ac_ccode"] = this.fbAcntCustomer.Code;
                dr["brief_cont"] = sCardCustName;
                
                if (m_bLogYN == false)
                    dr["cr_amt"] = m_dtTable_CardLog.Rows[0]["rcpscdamt"];
                else
                    dr["cr_amt"] = m_dtTable_CardLog.Rows[0]["authamt"];
            }


            if (this.txtBrief.Text != "")
                dr["brief_cont"] += " (" + this.txtBrief.Text + ")";

            dr["charge_code"] = 0;
            dr["dept_code"] = 0;
            dr["is_cash_side"] = 0;
            dr["input_type"] = (int)DataInputPath.CARDLOG;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            m_dtTableDet.Rows.Add(dr);

            return true;
        }

        /// <summary>
        /// Saving runs in a fixed order: check the inputs, find the card's account customer, insert
        /// the master to obtain midx, insert the two details that reference it, then link the log
        /// row. Each failing step returns early, and rows already written stay written.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.fbAcntCustomer.Code == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str05026);
                this.fbAcntCustomer.Focus();
                return;
            }

            if (this.fbAcntCode.Code == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str05025);
                this.fbAcntCode.Focus();
                return;
            }

            // Among account customers whose card_code equals the selected card and whose code
            // starts with XC, the highest code is used; with XC001 and XC002 both present, XC002
            // is chosen. The name is MAX(co_name), taken separately over the same rows. No row, or
            // an empty code, stops the save.
            DataRow trRow = GVar.Db.GetDataRow("SELECT MAX(code) AS code, MAX(co_name) AS name FROM account_cust WHERE card_code = " + fbCreditCard.Code + " AND code like 'XC%'");

            if (trRow == null || trRow["code"].ToString().Equals(""))
            {
                MessageBox.Show(Properties.Resources.Str05024);
                return;
            }

            // 조회
            string sSql = string.Empty;
            int iMidx = 0;

            // field structure
            sSql = string.Format("SELECT * FROM {0} WHERE midx = {1}", MST_TABLE_NAME, -1);
            m_dtTableMst = GVar.Db.GetDataTable(sSql, true, false);

            sSql = string.Format("SELECT * FROM {0} WHERE midx = {1}", DET_TABLE_NAME, -1);
            m_dtTableDet = GVar.Db.GetDataTable(sSql, true, false);

            // 필드 값 설정
            if (!AssignData_Mst())
                return;

            // 입력 검사
            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtTableMst.Rows[0]))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return;
            }

            // 저장
            if (!m_dbMst.InsertRow(m_dtTableMst.Rows[0], true))
                return;

            // This midx, read back after the insert, becomes the midx of both detail rows and the
            // log row's linkcode.
            iMidx = (int)m_dtTableMst.Rows[0]["midx"];

            // add/edit d
            // field 값 설정
            if (!AssignData_Det(iMidx, trRow["code"].ToString(), trRow["name"].ToString()))
                return;
            
            // 입력 검사
            for (int i = 0; i < 2; ++i)
            {
                if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, m_dtTableDet.Rows[i]))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                }
            }

            // 저장
            for (int i = 0; i < 2; ++i)
            {
                // mst가 fk를 주기 때문에 mst가 존재해야 함
                if (!m_dbDet.InsertRow(m_dtTableDet.Rows[i], m_dtTableMst.Rows[0], true, false))
                    return;
            }

            // CARD_BUY_LOG / CARD_SALE_LOG / CARD_LOG linkcode, linktype update
            if (m_iPart == 0)
            {
                // Links the log row to the new voucher by writing its midx into linkcode with
                // linktype 3, in the same table the row was loaded from.
                sSql = "UPDATE card_buy_log SET linkcode = " + iMidx + ", linktype = 3";
            }
            else
            {
                if (m_bLogYN == false)
                {
                    sSql = "UPDATE card_sale_log SET linkcode = " + iMidx + ", linktype = 3";
                }
                else if(m_bLogYN == true)                
                {
                    sSql = "UPDATE card_log SET linkcode = " + iMidx + ", linktype = 3";
                }
            }

            sSql += ", data_updater = " + GVar.LoginUser.UserCode;
            // Matches the code of the row loaded by LoadCardLogData.
            sSql += " WHERE code = " + m_dtTable_CardLog.Rows[0]["code"];

            // When no log row is updated, the method returns without the success message and
            // without setting DialogResult.
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
            {
                return;
            }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // Setting DialogResult on the dialog closes it and reports success to the caller of
            // ShowDialog.
            DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier keys acts as the save button, but only while that button is
            // enabled.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None && btnSave.IsEnabled)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
            
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // For the "weblink" database user, the window and its three input boxes are made
            // wider. In every case focus starts in the customer box.
            if (GVar.Db.DbUser == "weblink")
            {
                this.Width = 570;
                fbAcntCustomer.Width = 430;
                fbAcntCode.Width = 430;
                this.txtBrief.Width = 430;
            }
            fbAcntCustomer.Focus();
        }

        /// <summary>
        /// 계정과목 기말값 구하기
        /// </summary>
        private double GetCurAccount_baln(DateTime _date, string _ocode, string _ccode1, string _acnt_code, AccountDrCrType _balanceSide)
        {
            // construct sql
            string sSql = string.Empty;

            // union ALL - this year current data
            sSql = "SELECT SUM(a.baln) AS account_baln";
            // Returns the balance as of _date. It adds the previous year's closing amount from
            // account_yearly_cust to this year's journal movements from January 1 up to _date,
            // signed by _balanceSide. Example for a debit-side account: an opening of 100000 with
            // 30000 of debits and 10000 of credits this year gives 100000 + 30000 - 10000 =
            // 120000.
            sSql += " FROM (";

            // account_yearly_cust
            sSql += " SELECT IFNULL(SUM(b.amt), 0) AS baln";
            sSql += " FROM account_yearly_cust b";
            sSql += " INNER JOIN account_cust c ON b.ac_ccode = c.code";
            sSql += string.Format(" WHERE b.yyyy = {0}", _date.Year - 1);
            sSql += string.Format(" AND b.ocode = {0}", _ocode);
            // String values have their single quotes doubled before being inlined; _ocode and the
            // year are inlined as they are.
            sSql += string.Format(" AND b.ac_ccode = '{0}'", (_ccode1 ?? string.Empty).Replace("'", "''"));
            sSql += string.Format(" AND b.account_code = '{0}'", (_acnt_code ?? string.Empty).Replace("'", "''"));

            sSql += " UNION ALL";

            // accountbook

            // 차변
            if (_balanceSide == AccountDrCrType.Debit)
                sSql += " SELECT (IFNULL(SUM(d.dr_amt), 0) - IFNULL(SUM(d.cr_amt), 0)) AS baln";
            // 대변
            else
                sSql += " SELECT (IFNULL(SUM(d.cr_amt), 0) - IFNULL(SUM(d.dr_amt), 0)) AS baln";

            sSql += " FROM accountbook_m m";
            sSql += " INNER JOIN accountbook_d d ON m.midx = d.midx";
            sSql += " INNER JOIN account_cust c ON d.ac_ccode = c.code";
            // The end date is formatted as yyyy-MM-dd, so any time of day in _date is dropped.
            sSql += string.Format(" WHERE m.ocode = {0} AND d.ac_ccode = '{1}' AND d.account_code = '{2}' AND m.dealdate BETWEEN '{3}' AND '{4:yyyy-MM-dd}'"
                , _ocode, (_ccode1 ?? string.Empty).Replace("'", "''"), (_acnt_code ?? string.Empty).Replace("'", "''"), _date.Year.ToString() + "-01-01", _date);
            sSql += ") AS a";

            // query
            return GMod.ConvertToDouble(GVar.Db.ExecuteScalar(sSql, false));
        }

        /// <summary>
        /// After a customer search, an unsuccessful find clears both labels. Otherwise the
        /// customer's default purchase or sales account is read through account_cust, customers and
        /// accounts, and its name and current balance are shown. If no row matches, the labels are
        /// also cleared.
        /// </summary>
        private void fbAcntCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ)
            {
                this.lblBasic_Account_name.Content = "";
                this.lblAccount_baln.Content = "";
                return;
            }

            // 계정과목
            string sSql = string.Empty;
            string sAcntField = string.Empty;

            // 매출,매입 계정과목
            if (m_iPart == 0)
                sAcntField = "acnt_code_buy";
            else
                sAcntField = "acnt_code_sale";

            // 계정과목
            sSql = string.Format(@"SELECT c.{0} AS acnt_code, ats.name, ats.balance_side FROM account_cust AS ac INNER JOIN customers AS c ON ac.ccode = c.code INNER JOIN accounts AS ats ON c.{0} = ats.code WHERE ac.code = '{1}'", sAcntField, (fbAcntCustomer.Code ?? string.Empty).Replace("'", "''"));
            DataRow dr = GVar.Db.GetDataRow(sSql);

            if (dr != null)
            {
                // The balance uses today's date and the account's balance_side, converted through
                // SByte to AccountDrCrType. It is formatted with digit grouping and up to five
                // decimals, so 1234567.5 shows as 1,234,567.5.
                this.lblBasic_Account_name.Content = dr["name"].ToString();
                // amt
                this.lblAccount_baln.Content = string.Format("{0:#,##0.#####}", GetCurAccount_baln(DateTime.Now, GVar.LoginUser.OfficeCode.ToString(), this.fbAcntCustomer.Code, dr["acnt_code"].ToString(), (AccountDrCrType)Convert.ToSByte(dr["balance_side"])));
            }
            else
            {
                this.lblBasic_Account_name.Content = "";
                this.lblAccount_baln.Content = "";
            }
        }
    }
}
