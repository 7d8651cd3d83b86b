/*
 * Turns selected bank_log deposit or withdrawal rows into accounting vouchers. Each row gets one
 * accountbook_m row and a balanced set of accountbook_d debit and credit rows, and the bank_log
 * row is then linked back to the new voucher. The constructor fixes the mode from _iPart and keeps
 * the selected codes. Window_Loaded loads those bank rows and shows their total. Picking a
 * customer shows its default account and current balance. Save first makes sure account_cust holds
 * entries for customers, bank books and cards, then walks the loaded bank rows in order, building
 * and inserting the master and detail rows for each.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using J3Main.Modules;
using MjLib.DB;
using J3Main.DbObject;
using MjLib;
using MjLib.Email;
using J3Main.BaseClasses;
using J3Main.UserControls;
using MjWpfControls;
using MjWpfForms;
using System.ComponentModel;
using J3Main.Properties;
using System.Windows.Media.Imaging;

namespace J3Main
{
    /// <summary>
    /// BankbookAcntBookSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BankbookAcntBookSaveWindow : Window
    {
        private enum ReceiveTaxType
        {
            NONE = 0,
            ISSUED = 1,
        }

        private const int CODE_MAX_LENGTH = 4;
        /// <summary>
        /// Save reads this table and the detail table with midx = -1 to get an empty DataTable that
        /// carries the table's schema.
        /// </summary>
        private const string MST_TABLE_NAME = "accountbook_m";
        private const string DET_TABLE_NAME = "accountbook_d";

        /// <summary>
        /// These wrappers validate and insert the rows built in the DataTables during save.
        /// </summary>
        private AccountBookMstTable m_dbMst;
        private AccountBookDetTable m_dbDet;

        // 모든 데이터 관리 할 Table
        private DataTable m_dtTableMst;
        /// <summary>
        /// Holds the detail rows of the current bank row's voucher only: it is cleared before each
        /// AssignData_Det call, so row index j in the save loops always starts at 0.
        /// </summary>
        private DataTable m_dtTableDet;
        /// <summary>
        /// Loaded once by LoadBankLogData. Its row order drives the save loop, and its first row's
        /// bankbook_code picks the bank's account_cust entry used for every voucher.
        /// </summary>
        private DataTable m_dtTable_BankLog;

        /// <summary>
        /// Per-user settings for this window, handed to the shared load and close routines.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// The caller's settings. AssignData_Det reads from them whether the bank-side brief text
        /// uses the log row's gubun instead of the chosen customer's name.
        /// </summary>
        private MjLib.IConfigManager m_cfgParentForm;
        
        private MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Any value other than 0 leaves the table names empty in the constructor, and the other
        /// methods then treat it like 1.
        /// </summary>
        private int m_iPart =-1;    // 0: 지출전표, 1: 수입전표
        /// <summary>
        /// Comma-separated bank_log codes. They go through SanitizeCodeList before being placed in
        /// the query's IN list.
        /// </summary>
        public string m_sCodes;

        private string MainTable = string.Empty;

        string m_sSaleBuyTableName = string.Empty;     // 판매,구매테이블 저장시 
        string m_sSaleBuyTableName_d = string.Empty;     // 판매,구매테이블 저장시 

        /// <summary>
        /// Set only for DbUser custdb02 or custdb03, and save calls it under the same two-name
        /// test, so the two checks must change together.
        /// </summary>
        private modAmaranth10 m_ModAmaranth10;

        /// <summary>
        /// 데이터변경시 호출할 이벤트
        /// </summary>
        public SaveWindowDelegate CallerHandler
        {
            private get;
            set;
        }

        public SaveWindowDelegate DeleteHandler
        {
            private get;
            set;
        }

        /// <summary>
        /// _iPart picks payment (0) or receipt (1) mode, and sCodes lists the bank_log rows to
        /// convert.
        /// </summary>
        public BankbookAcntBookSaveWindow(int _iPart, string sCodes, MjLib.IConfigManager _cfgParentForm)
        {
            InitializeComponent();
            
            m_sCodes = sCodes;  // 입출금초기화 작업을 통해 입금 , 출금상태인 데이터를 쿼리에 IN 조건으로 데이터 가져오기 위해 선택된 index를 접속할 각 프로젝트...
            m_iPart = _iPart;

            // Only 0 and 1 set the main and sale/buy table names; any other value leaves them as
            // empty strings.
            switch (m_iPart)
            {
                case 0: MainTable = "payment";
                        m_sSaleBuyTableName = "buy_m";
                        m_sSaleBuyTableName_d = "buy_d";
                        break;
                case 1: MainTable = "receive";
                        m_sSaleBuyTableName = "sale_m";
                        m_sSaleBuyTableName_d = "sale_d";
                        break;
            }
            m_dbMst = new AccountBookMstTable(GVar.Db);
            m_dbDet = new AccountBookDetTable(GVar.Db);

            // The config is keyed by this window's type name, and the grid config is keyed by that
            // config's ID.
            m_cfgForm = GMod.GetUserConfig((GetType()).Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_cfgParentForm = _cfgParentForm;

            // The same DbUser/AddonWeblink test makes the customer field mandatory in
            // btnSave_Click, so this label image flags that requirement.
            if (GVar.Db.DbUser == "custdb01" || GVar.ConfigDB.AddonWeblink)
                customerImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Images/라벨_강조.png", UriKind.Relative));
            else
                customerImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Images/라벨_기본.png", UriKind.Relative));

            if (GVar.Db.DbUser == "custdb02" || GVar.Db.DbUser == "custdb03")
            {
                m_ModAmaranth10 = modAmaranth10.Instance;
            }
        }

        /// <summary>
        /// Closes the window at once if the shared load check fails or the bank log query returns
        /// null. The customer finder is limited to the login user's office.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            AcntCustomersFindWindow.Params parm = new AcntCustomersFindWindow.Params("");
            parm.Ocode = GVar.LoginUser.OfficeCode;
            fbAcntCustomer.Parms = parm;

            if (!LoadBankLogData())
            {
                Close();
                return;
            }

            
        }

        /// <summary>
        /// Hands this window's config to the shared closing routine.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
 
        }

        /// <summary>
        /// 입출금 자료 통합전표 작성에 필요한 (출금/입금, 선택한 IDX) 더해서 입금 또는 출금 데이터 조회해서 가져오기
        /// </summary>
        private bool LoadBankLogData()
        {
            string sQuery = string.Empty;
            string FieldName = string.Empty;
            // Mode 0 totals the pay column and mode 1 the save column. The query also aliases that
            // same column as amount, which AssignData_Det reads per row.
            if (m_iPart == 0)
            {
                FieldName = "pay";
            }
            else
            {
                FieldName = "save";
            }
            sQuery = "SELECT a.code, a.bkname, a.number, a.dealdate, a.gubun, a.save, a.pay, a." + FieldName + " AS amount";
            sQuery += ", a.bkorder, a.linkcode, a.linktype, a.bankbook_code";
            sQuery += ", b.name AS submemo";
            // dc and fee come back as constant zero columns, so any discount or fee comes from the
            // text boxes instead.
            sQuery += ", 0 AS dc, 0 AS fee";
            sQuery += " FROM bank_log AS a INNER JOIN bankbook AS b ON a.bankbook_code = b.nidx";
            sQuery += " WHERE ";
            // Only digits and commas reach the IN list. An empty code list gives "IN ()", which
            // the database rejects, so GetDataTable's result then decides whether the window stays
            // open.
            sQuery += " a.code IN (" + SanitizeCodeList(m_sCodes) +")";

            m_dtTable_BankLog = GVar.Db.GetDataTable(sQuery);

            // A null table makes Window_Loaded close the window.
            if (m_dtTable_BankLog == null)
                return false;

            double iSum_Pay_Save = 0;
            foreach (DataRow dr in m_dtTable_BankLog.Rows)
            {
                iSum_Pay_Save +=double.Parse(dr[FieldName].ToString());
            }

            // Example: pay values 10000 and 25000 in mode 0 give txtAmount "35000".
            txtAmount.Text = iSum_Pay_Save.ToString();

            return true;
        }

        /// <summary>
        /// 쉼표로 구분된 숫자 코드 목록만 남긴다
        /// </summary>
        private static string SanitizeCodeList(string sCodes)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(sCodes))
                return sCodes;

            StringBuilder sb = new StringBuilder();
            // Every character other than a digit or comma is dropped. For example "12, 15;x"
            // becomes "12,15".
            foreach (char ch in sCodes)
            {
                if ((ch >= '0' && ch <= '9') || ch == ',')
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 쿼리 문자열 값에 들어갈 따옴표와 역슬래시를 이스케이프한다
        /// </summary>
        private static string EscapeSqlText(string sValue)
        {
            // Null passes through unchanged.
            if (sValue == null)
                return sValue;

            // Backslashes are doubled and single quotes doubled, so O'Neil becomes O''Neil and a\b
            // becomes a\\b inside a quoted SQL literal.
            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Appends one new master row and always returns true. midx is not set here; save reads it
        /// from the row after InsertRow. Because the table starts empty and gets one row per loop
        /// pass, this row lands at index i.
        /// </summary>
        private bool AssignData_Mst(DataRow dr)
        {
            DataRow drNew = m_dtTableMst.NewRow();

            drNew["dealdate"] = dr["dealdate"];
            drNew["ocode"] = GVar.LoginUser.OfficeCode;
            drNew["remarks"] = "";
            drNew["input_type"] = DataInputPath.BANKBOOKLOG;
            drNew["data_creator"] = GVar.LoginUser.UserCode;
            drNew["data_updater"] = GVar.LoginUser.UserCode;

            m_dtTableMst.Rows.Add(drNew);

            return true;
        }

        /// <summary>
        /// Builds the detail rows for bank row i under master _iMidx. Payment mode adds: main
        /// debit, an optional fee debit on account 83100, a credit on 10300 against the bank's
        /// account_cust code, and an optional discount credit on 14700. Receipt mode adds: a debit
        /// on 10300, an optional discount debit on 40200, and a credit on the chosen account.
        /// Always returns true.
        /// </summary>
        private bool AssignData_Det(int _iMidx, string _sBankCustCode, string sBankCustName, int i)
        {
            DataRow drNew = null;

            // The parent option defaults to "False". When it is true, the bank-side line's brief
            // text is the log row's gubun instead of the customer finder's text.
            bool bUgereChk = bool.Parse(m_cfgParentForm.GetValue("회계전표_적요_거래처명_대신_의뢰인/수취인명_넣기", "False"));

            if (m_iPart == 0)
            {
                #region 출금일때
                drNew = m_dtTableDet.NewRow();

                drNew["midx"] = _iMidx;
                // Every detail row is given seq 0.
                drNew["seq"] = 0;
                drNew["slip_type"] = AccountBookType.Debit;    // 차변

                drNew["account_code"] = fbAcntCode.Code;
                drNew["ac_ccode"] = fbAcntCustomer.Code;
                drNew["brief_cont"] = sBankCustName;

                if (txtBrief.Text != "")
                {
                    drNew["brief_cont"] = drNew["brief_cont"].ToString() + " (" + txtBrief.Text + ")";
                }

                // Example: amount 100000 with fee 1000 and discount 500 gives a main debit of
                // 99000, a fee debit of 1000, a bank credit of 100000 - 1000 + 500 = 99500 and a
                // discount credit of 500. Debits and credits both total 100000.
                drNew["dr_amt"] = GMod.ConvertToDouble(m_dtTable_BankLog.Rows[i]["amount"]) - GMod.ConvertToDouble(txtFee.Text);    // 출금액보다 차변의 합계는 수수료와 할인 액이 있기 때문에 줄어야한다.
                drNew["input_type"] = DataInputPath.BANKBOOKLOG;
                drNew["charge_code"] = 0;
                drNew["dept_code"] = 0;
                drNew["is_cash_side"] = 0;
                drNew["data_creator"] = GVar.LoginUser.UserCode;
                drNew["data_updater"] = GVar.LoginUser.UserCode;

                m_dtTableDet.Rows.Add(drNew);

                // Fee lines are added only for a positive fee, so blank or zero fee text adds no
                // row.
                if (GMod.ConvertToDouble(txtFee.Text) > 0)
                {
                    drNew = m_dtTableDet.NewRow();

                    drNew["midx"] = _iMidx;
                    drNew["seq"] = 0;
                    drNew["slip_type"] = AccountBookType.Debit;    // 차변

                    drNew["account_code"] = "83100";
                    drNew["ac_ccode"] = fbAcntCustomer.Code;
                    drNew["brief_cont"] = sBankCustName;

                    if (txtBrief.Text != "")
                    {
                        drNew["brief_cont"] = drNew["brief_cont"].ToString() + " (" + txtBrief.Text + ")";
                    }

                    drNew["dr_amt"] = GMod.ConvertToDouble(txtFee.Text);
                    drNew["input_type"] = DataInputPath.BANKBOOKLOG;
                    drNew["charge_code"] = 0;
                    drNew["dept_code"] = 0;
                    drNew["is_cash_side"] = 0;
                    drNew["data_creator"] = GVar.LoginUser.UserCode;
                    drNew["data_updater"] = GVar.LoginUser.UserCode;

                    m_dtTableDet.Rows.Add(drNew);
                }

                drNew = m_dtTableDet.NewRow();

                drNew["midx"] = _iMidx;
                drNew["seq"] = 0;
                drNew["slip_type"] = AccountBookType.Credit;    // 대변

                drNew["account_code"] = "10300";
                drNew["ac_ccode"] = _sBankCustCode;
                // Bank-side lines carry the bank's account_cust code rather than the customer code
                // chosen in the form.
                drNew["brief_cont"] = bUgereChk ? m_dtTable_BankLog.Rows[i]["gubun"] : fbAcntCustomer.Text;

                if (txtBrief.Text != "")
                {
                    drNew["brief_cont"] = drNew["brief_cont"].ToString() + " (" + txtBrief.Text + ")";
                }

                if (GMod.ConvertToDouble(txtFee.Text) > 0)
                {
                    drNew["cr_amt"] = GMod.ConvertToDouble(m_dtTable_BankLog.Rows[i]["amount"]) - GMod.ConvertToDouble(txtFee.Text) + GMod.ConvertToDouble(txtDc.Text);  // 출금액보다 대변에 수수료와 저장불가이기 때문에....
                }
                else
                {
                    // Without a fee, the bank credit is the raw amount value from the log row.
                    drNew["cr_amt"] = m_dtTable_BankLog.Rows[i]["amount"];
                }
                drNew["charge_code"] = 0;
                drNew["dept_code"] = 0;
                drNew["is_cash_side"] = 0;
                drNew["input_type"] = DataInputPath.BANKBOOKLOG;
                drNew["data_creator"] = GVar.LoginUser.UserCode;
                drNew["data_updater"] = GVar.LoginUser.UserCode;

                m_dtTableDet.Rows.Add(drNew);

                // The discount credit row is added only for a positive discount.
                if (GMod.ConvertToDouble(txtDc.Text) > 0)
                {
                    drNew = m_dtTableDet.NewRow();

                    drNew["midx"] = _iMidx;
                    drNew["seq"] = 0;
                    drNew["slip_type"] = AccountBookType.Credit;    // 대변

                    drNew["account_code"] = "14700";
                    drNew["ac_ccode"] = fbAcntCustomer.Code;
                    drNew["brief_cont"] = sBankCustName;

                    if (txtBrief.Text != "")
                    {
                        drNew["brief_cont"] = drNew["brief_cont"].ToString() + " (" + txtBrief.Text + ")";
                    }

                    drNew["cr_amt"] = GMod.ConvertToDouble(txtDc.Text);    // 할인
                    drNew["input_type"] = DataInputPath.BANKBOOKLOG;
                    drNew["charge_code"] = 0;
                    drNew["dept_code"] = 0;
                    drNew["is_cash_side"] = 0;
                    drNew["data_creator"] = GVar.LoginUser.UserCode;
                    drNew["data_updater"] = GVar.LoginUser.UserCode;

                    m_dtTableDet.Rows.Add(drNew);
                }
                #endregion 
            }
            else
            {
                #region 입금일때

                // In receipt mode the bank side is the debit and the chosen account is the credit,
                // which is the reverse of payment mode.
                drNew = m_dtTableDet.NewRow();

                drNew["midx"] = _iMidx;
                drNew["seq"] = 0;
                drNew["slip_type"] = AccountBookType.Debit;    // 차변

                drNew["account_code"] = "10300";
                drNew["ac_ccode"] = _sBankCustCode;
                drNew["brief_cont"] = bUgereChk ? m_dtTable_BankLog.Rows[i]["gubun"] : fbAcntCustomer.Text;

                if (txtBrief.Text != "")
                    drNew["brief_cont"] = drNew["brief_cont"].ToString() + " (" + txtBrief.Text + ")";

                // Example: amount 100000 with no fee and discount 2000 gives a bank debit of
                // 100000, a discount debit of 2000 and a credit of 102000 on the chosen account.
                drNew["dr_amt"] = GMod.ConvertToDouble(m_dtTable_BankLog.Rows[i]["amount"]) - GMod.ConvertToDouble(txtFee.Text);
                drNew["charge_code"] = 0;
                drNew["dept_code"] = 0;
                drNew["is_cash_side"] = 0;
                drNew["input_type"] = DataInputPath.BANKBOOKLOG;
                drNew["data_creator"] = GVar.LoginUser.UserCode;
                drNew["data_updater"] = GVar.LoginUser.UserCode;

                m_dtTableDet.Rows.Add(drNew);

                if (GMod.ConvertToDouble(txtDc.Text) > 0)
                {
                    drNew = m_dtTableDet.NewRow();

                    drNew["midx"] = _iMidx;
                    drNew["seq"] = 0;
                    drNew["slip_type"] = AccountBookType.Debit;    // 차변

                    drNew["account_code"] = "40200";
                    drNew["ac_ccode"] = fbAcntCustomer.Code;
                    drNew["brief_cont"] = sBankCustName;

                    if (txtBrief.Text != "")
                        drNew["brief_cont"] = drNew["brief_cont"].ToString() + " (" + txtBrief.Text + ")";

                    drNew["dr_amt"] = GMod.ConvertToDouble(txtDc.Text);    // 할인
                    drNew["input_type"] = DataInputPath.BANKBOOKLOG;
                    drNew["charge_code"] = 0;
                    drNew["dept_code"] = 0;
                    drNew["is_cash_side"] = 0;
                    drNew["data_creator"] = GVar.LoginUser.UserCode;
                    drNew["data_updater"] = GVar.LoginUser.UserCode;

                    m_dtTableDet.Rows.Add(drNew);
                }

                drNew = m_dtTableDet.NewRow();

                drNew["midx"] = _iMidx;
                drNew["seq"] = 0;
                drNew["slip_type"] = AccountBookType.Credit;    // 대변

                drNew["account_code"] = fbAcntCode.Code;
                drNew["ac_ccode"] = fbAcntCustomer.Code;
                drNew["brief_cont"] = sBankCustName;

                if (txtBrief.Text != "")
                    drNew["brief_cont"] = drNew["brief_cont"].ToString() + " (" + txtBrief.Text + ")";

                if (GMod.ConvertToDouble(txtFee.Text) > 0)
                {
                    // The credit matches the debits: with a fee it is amount - fee + discount,
                    // and otherwise it is amount + discount.
                    drNew["cr_amt"] = GMod.ConvertToDouble(m_dtTable_BankLog.Rows[i]["amount"]) - GMod.ConvertToDouble(txtFee.Text) + GMod.ConvertToDouble(txtDc.Text);    // 출금액보다 대변에 수수료와 저장불가이기 때문에....
                }
                else
                {
                    // With no fee this credit is amount + discount, which matches the bank debit
                    // plus the discount debit.
                    drNew["cr_amt"] = GMod.ConvertToDouble(m_dtTable_BankLog.Rows[i]["amount"]) + GMod.ConvertToDouble(txtDc.Text);
                }
                drNew["charge_code"] = 0;
                drNew["dept_code"] = 0;
                drNew["is_cash_side"] = 0;
                drNew["input_type"] = DataInputPath.BANKBOOKLOG;
                drNew["data_creator"] = GVar.LoginUser.UserCode;
                drNew["data_updater"] = GVar.LoginUser.UserCode;

                m_dtTableDet.Rows.Add(drNew);
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Save order: required fields, the bank's account_cust entry (after syncing account_cust
        /// if it is missing), then for each bank row: master insert, detail build, detail
        /// validation and insert, optional transfer, and the bank_log link. Any failed insert or
        /// link returns at once, and rows already saved in earlier passes stay saved.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The customer is mandatory only for DbUser custdb01 or when AddonWeblink is on. The
            // account code is always mandatory.
            if (GVar.Db.DbUser == "custdb01" || GVar.ConfigDB.AddonWeblink)
            {
                if (fbAcntCustomer.Code == String.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05026);
                    fbAcntCustomer.Focus();
                    return;
                }
            }

            if (fbAcntCode.Code == String.Empty)
            {
                MessageBox.Show(Properties.Resources.Str05025);
                fbAcntCode.Focus();
                return;
            }

            // MAX makes the query return a row even when nothing matches, with a null code. That
            // is why the next test also checks for an empty code string.
            DataRow dr = GVar.Db.GetDataRow("SELECT MAX(code) AS code, MAX(co_name) AS name FROM account_cust WHERE bankbook_code = " + m_dtTable_BankLog.Rows[0]["bankbook_code"].ToString() + " AND code like 'XB%'");

            string sQuery = String.Empty;

            #region 계정과목거래처 정비
            #region 계정거래처 없을 경우

            #region 거래처 코드가 없는 경우 - customers
            // When no XB entry exists for this bank book, account_cust is filled from three
            // sources in turn: customers, bank books and credit cards.
            if (dr == null || dr["code"].ToString().Equals(String.Empty))
            {
                // Counts customer-linked entries. If there are none, every customer is copied. If
                // the count differs from the customers count, only customers without an entry are
                // added through the left join. If the counts are equal, Str05024 is shown and save
                // stops before the bank and card steps.
                int iCount = Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(ccode) FROM account_cust WHERE ccode IS NOT NULL AND bankbook_code IS NULL AND card_code IS NULL", false));

                if (iCount <= 0)
                {
                    sQuery = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, ps_name, biztype, hidden, ccode_type, ccode)";
                    sQuery += " SELECT code1, ocode, comp_alias, comp_sn, ceo_name, biztype, hidden, 1, code";
                    sQuery += " FROM customers";

                    GVar.Db.ExecuteNonQuery(sQuery);
                }
                
                else if (iCount != Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(code) FROM customers", false)))
                {
                    sQuery = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, ps_name, biztype, hidden, ccode_type, ccode)";
                    sQuery += " SELECT c.code1, c.ocode, c.comp_alias, c.comp_sn, c.ceo_name, c.biztype, c.hidden, 1, c.code";
                    sQuery += " FROM customers AS c LEFT JOIN account_cust AS a ON a.ccode = c.code";
                    sQuery += " WHERE a.code IS NULL";

                    GVar.Db.ExecuteNonQuery(sQuery);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05024);
                    return;
                }
                
                #endregion 거래처 코드가 없는 경우
                #region 은행거래처 코드가 없는경우 - bankbook

                iCount = Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(ccode) FROM account_cust WHERE ccode IS NULL AND bankbook_code IS NOT NULL AND card_code IS NULL", false));

                if (iCount <= 0)
                {
                    sQuery = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, hidden, ccode_type, bankbook_code)";
                    // The code is 'XB' plus nidx left-padded to four characters, for example nidx
                    // 7 gives XB0007, which matches the like 'XB%' lookup. ccode_type is 2 for
                    // bank books.
                    sQuery += " SELECT CONCAT('XB', LPAD(a.nidx, 4, '0')), a.ocode, TRIM(CONCAT(b.bankalias, ' ', a.name)), a.acntnumber, a.hidden, 2, a.nidx";
                    sQuery += " FROM bankbook a INNER JOIN bank b ON a.bankcode = b.code";

                    GVar.Db.ExecuteNonQuery(sQuery);
                }
                else if (iCount != Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(nidx) FROM bankbook", false)))
                {
                    sQuery = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, hidden, ccode_type, bankbook_code)";
                    sQuery += " SELECT CONCAT('XB', LPAD(a.nidx, 4, '0')), a.ocode, TRIM(CONCAT(b.bankalias, ' ', a.name)), a.acntnumber, a.hidden, 2, a.nidx";
                    sQuery += " FROM bankbook AS a INNER JOIN bank b ON a.bankcode = b.code LEFT JOIN account_cust AS c ON c.bankbook_code = a.nidx";
                    sQuery += " WHERE c.code IS NULL";

                    GVar.Db.ExecuteNonQuery(sQuery);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05024);
                    return;
                }
                #endregion 은행거래처 코드가 없는경우
                #region 카드거래처 코드가 없는경우 - credit_card

                iCount = Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(ccode) FROM account_cust WHERE ccode IS NULL AND bankbook_code IS NULL AND card_code IS NOT NULL", false));

                if (iCount <= 0)
                {
                    sQuery = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, biztype, hidden, ccode_type, card_code)";
                    // Card entries use the 'XC' prefix and ccode_type 3.
                    sQuery += " SELECT CONCAT('XC', LPAD(nidx, 4, '0')), ocode, name, cardnumber, biztype, hidden, 3, nidx";
                    sQuery += " FROM credit_card";

                    GVar.Db.ExecuteNonQuery(sQuery);
                }
                else if (iCount != Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(nidx) FROM credit_card", false)))
                {
                    sQuery = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, biztype, hidden, ccode_type, card_code)";
                    sQuery += " SELECT CONCAT('XC', LPAD(c.nidx, 4, '0')), c.ocode, c.NAME, c.cardnumber, c.biztype, c.hidden, 3, c.nidx";
                    sQuery += " FROM credit_card AS c LEFT JOIN account_cust AS a ON a.card_code = c.nidx";
                    sQuery += " WHERE a.code IS NULL";

                    GVar.Db.ExecuteNonQuery(sQuery);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05024);
                    return;
                }
                #endregion 카드거래처 코드가 없는경우

                // Looks up the bank entry again after the sync. A null row ends the save without a
                // message.
                dr = GVar.Db.GetDataRow("SELECT MAX(code) AS code, MAX(co_name) AS name FROM account_cust WHERE bankbook_code = " + m_dtTable_BankLog.Rows[0]["bankbook_code"].ToString() + " AND code like 'XB%'");

                if (dr == null)
                {
                    return;
                }
            }
            #endregion 계정거래처 없을 경우
            #endregion

            int iMaxIDX = 0;

            // midx = -1 is used only to load empty tables that carry the column layout.
            sQuery = string.Format("SELECT * FROM {0} WHERE midx = {1}", MST_TABLE_NAME, -1);
            m_dtTableMst = GVar.Db.GetDataTable(sQuery);

            sQuery = string.Format("SELECT * FROM {0} WHERE midx = {1}", DET_TABLE_NAME, -1);
            m_dtTableDet = GVar.Db.GetDataTable(sQuery);

            // Processes one voucher per bank row. Master row i and bank row i stay paired by
            // index.
            for (int i = 0; i < m_dtTable_BankLog.Rows.Count; i++)
            {
                DataRow drSaleBuy = m_dtTable_BankLog.Rows[i];

                #region accountbook_m 테이블 데이터 할당
                if (!(AssignData_Mst(drSaleBuy)))
                {
                    return;
                }

                // A failed validation shows the wrapper's message, or Str03985 when that message
                // is empty, and stops the save.
                if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtTableMst.Rows[i]))
                {
                    if (m_dbMst.LastInvalidErrMessage != String.Empty)
                    {
                        MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }

                    return;
                }

                if (!m_dbMst.InsertRow(m_dtTableMst.Rows[i]))
                {
                    return;
                }
                // midx is read from the master row after InsertRow, and every detail row of this
                // voucher uses it.
                iMaxIDX = (int)m_dtTableMst.Rows[i]["midx"];   // 현재 정보의 midx
                #endregion 

                #region accountbook_d 테이블 데이터 할당

                m_dtTableDet.Clear();

                // Passes the bank's account_cust code and name, which AssignData_Det uses for the
                // bank-side line.
                if (!(AssignData_Det(iMaxIDX, dr["code"].ToString(), dr["name"].ToString(), i)))
                {
                    return;
                }

                // iRepeatCount is one less than the number of detail rows. Payment with both fee
                // and discount gives 3, so j runs 0 to 3 over four rows. Receipt with a discount
                // gives 2, so j runs over three rows.
                int iRepeatCount = 1;
                #region 차대변 데이터 생성 숫자
                // Only the discount adds a row in receipt mode, so the fee does not change the
                // count there.
                if (GMod.ConvertToDouble(txtDc.Text) > 0 && m_iPart == 1)
                {
                    iRepeatCount = 2;
                }
                else if (m_iPart == 0)
                {
                    if (GMod.ConvertToDouble(txtDc.Text) > 0)
                    {
                        iRepeatCount++;
                    }

                    if (GMod.ConvertToDouble(txtFee.Text) > 0)
                    {
                        iRepeatCount++;
                    }
                }
                #endregion
                // Validation failures here show a message for each failing row.
                for (int j = 0; j <= iRepeatCount; j++)
                {
                    if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, m_dtTableDet.Rows[j]))
                    {
                        if (m_dbDet.LastInvalidErrMessage != String.Empty)
                        {
                            MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                    }
                }

                // Each detail row is inserted together with its master row, in the order
                // AssignData_Det added them.
                for (int j = 0; j <= iRepeatCount; j++)
                {
                    if (!m_dbDet.InsertRow(m_dtTableDet.Rows[j], m_dtTableMst.Rows[i]))
                    {
                        return;
                    }
                }

                // Passes the new voucher's midx to the Amaranth10 module right after its details
                // are inserted.
                if (GVar.Db.DbUser == "custdb02" || GVar.Db.DbUser == "custdb03")
                {
                    m_ModAmaranth10.TransInsert(iMaxIDX);
                }

                // 매입,매출  midx, 은행입출금내역 recran를 연결
                sQuery = "UPDATE bank_log SET linkcode = " + iMaxIDX.ToString() + ", linktype = 3";
                sQuery += ", data_updater = " + GVar.LoginUser.UserCode.ToString();
                sQuery += " WHERE code = " + drSaleBuy["code"].ToString();

                // The bank_log row gets linkcode set to the voucher's midx and linktype 3. If no
                // row is updated, the save stops before the remaining bank rows.
                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                {
                    return;
                }
                #endregion
            }

            if (GVar.Db.DbUser == "custdb02" || GVar.Db.DbUser == "custdb03")
            {
                // Runs once after all vouchers, with the same DbUser test as the per-voucher call.
                m_ModAmaranth10.ShowErrDataTable(Owner);
            }

            // A success message shows for 1000 ms over the owner window.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // Setting DialogResult to true closes this dialog and returns true to the caller of
            // ShowDialog.
            DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys triggers save, but only while the save button is enabled.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None && btnSave.IsEnabled)
            {
                btnSave.PerformClick();
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Widens the window and its input fields for DbUser custdb04 only.
            if (GVar.Db.DbUser == "custdb04")
            {
                Width = 570;
                fbAcntCustomer.Width = 430;
                fbAcntCode.Width = 430;
                txtBrief.Width = 430;
            }

            fbAcntCustomer.Focus();
        }

        /// <summary>
        /// Returns the balance for one customer and account as of _date. It adds the stored yearly
        /// amount for the previous year to this year's movements from January 1 through _date.
        /// Example for the debit side: stored 50000, debits 30000, credits 10000 gives 70000.
        /// </summary>
        private double GetCurAccount_baln(DateTime _date, string _ocode, string _ccode1
                                    , string _acnt_code, AccountDrCrType _balanceSide)
        {
            string sQuery = String.Empty;

            sQuery = "SELECT SUM(a.baln) AS account_baln";
            sQuery += " FROM (";
            sQuery += " SELECT IFNULL(SUM(b.amt), 0) AS baln";
            sQuery += " FROM account_yearly_cust b";
            sQuery += " INNER JOIN account_cust c ON b.ac_ccode = c.code";
            sQuery += string.Format(" WHERE b.yyyy = {0}", _date.Year - 1);
            sQuery += string.Format(" AND b.ocode = {0}", _ocode);
            // Customer and account codes are escaped because they are placed inside quoted
            // literals.
            sQuery += string.Format(" AND b.ac_ccode = '{0}'", EscapeSqlText(_ccode1));
            sQuery += string.Format(" AND b.account_code = '{0}'", EscapeSqlText(_acnt_code));
            sQuery += " UNION ALL";

            // Debit-side accounts subtract credits from debits, and credit-side accounts do the
            // reverse.
            if (_balanceSide == AccountDrCrType.Debit)
            {
                sQuery += " SELECT (IFNULL(SUM(d.dr_amt), 0) - IFNULL(SUM(d.cr_amt), 0)) AS baln";
            }
            else
            {
                sQuery += " SELECT (IFNULL(SUM(d.cr_amt), 0) - IFNULL(SUM(d.dr_amt), 0)) AS baln";
            }

            sQuery += " FROM accountbook_m m";
            sQuery += " INNER JOIN accountbook_d d ON m.midx = d.midx";
            sQuery += " INNER JOIN account_cust c ON d.ac_ccode = c.code";
            // BETWEEN includes both January 1 and _date itself.
            sQuery += string.Format(" WHERE m.ocode = {0} AND d.ac_ccode = '{1}' AND d.account_code = '{2}' AND m.dealdate BETWEEN '{3}' AND '{4:yyyy-MM-dd}'"
                                           , _ocode, EscapeSqlText(_ccode1), EscapeSqlText(_acnt_code), _date.Year.ToString() + "-01-01", _date);
            sQuery += ") AS a";


            // The scalar result goes through ConvertToDouble.
            return GMod.ConvertToDouble(GVar.Db.ExecuteScalar(sQuery, false));
        }

        /// <summary>
        /// Fills the default-account and balance labels for the chosen customer, and clears both
        /// when the search fails or no matching account row is found.
        /// </summary>
        private void fbAcntCustomer_AfterFind(object sender, bool succ)
        {
            if (succ == false)
            {
                lblBasic_Account_name.Content = "";
                lblAccount_baln.Content = "";

                return;
            }

            string sQuery = string.Empty;
            string _acnt_name = string.Empty;

            // Payment mode reads the customer's buy account column, and receipt mode its sale
            // account column. The column name comes only from these two fixed strings.
            if (m_iPart == 0)
            {
                _acnt_name = "acnt_code_buy";
            }
            else
            {
                _acnt_name = "acnt_code_sale";
            }

            // The account name and balance side come from the accounts row matching the customer's
            // default account code.
            sQuery = string.Format(@"SELECT c.{0} AS acnt_code, ats.name, ats.balance_side FROM account_cust AS ac INNER JOIN customers AS c ON ac.ccode = c.code INNER JOIN accounts AS ats ON c.{0} = ats.code WHERE ac.code = '{1}'", _acnt_name, EscapeSqlText(fbAcntCustomer.Code));

            DataRow acnt = GVar.Db.GetDataRow(sQuery);

            if (acnt != null)
            {
                lblBasic_Account_name.Content = acnt["name"].ToString();
                // The format gives thousands separators and up to five decimals, so 1234567.5 is
                // shown as "1,234,567.5". balance_side is cast to AccountDrCrType to choose the
                // balance direction.
                lblAccount_baln.Content = string.Format("{0:#,##0.#####}", GetCurAccount_baln(DateTime.Now, GVar.LoginUser.OfficeCode.ToString(), fbAcntCustomer.Code, acnt["acnt_code"].ToString(), (AccountDrCrType)Convert.ToSByte(acnt["balance_side"])));
            }
            else
            {
                lblBasic_Account_name.Content = "";
                lblAccount_baln.Content = "";
            }
        }

        private void txtDc_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
