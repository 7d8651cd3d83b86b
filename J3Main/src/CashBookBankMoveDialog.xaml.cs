// CashBookBankMoveDialog: 금고(현금)와 통장 사이의 이동을 금전출납(cashbook)에 대체(transfer)로 두 줄 남긴다 — 은행
// 입금이면 현금 출금 + 통장 입금, 은행 출금이면 통장 출금 + 현금 입금. 통장 거래내역(bank_log)에서 부르면 SetBankCode로
// 그 내역(통장, 금액, 일자, 입출 방향)을 받아 채우고, 저장한 통장 쪽 줄을 그 내역에 연결한다(bank_log.linkcode).
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class CashBookBankMoveDialog : Window
    {
        /// <summary>
        /// Values written to cashbook.ctype: 0 for the cash line and 2 for the bankbook line; this
        /// dialog never writes any other type.
        /// </summary>
        private const sbyte CTYPE_CASH = 0, CTYPE_BANK = 2;

        private readonly IConfigManager m_cfgForm;
        private int m_iBankLogCode;          // 연결할 통장 거래내역 (0: 없음)
        private int m_iBankCode = -1;        // 1 통장 입금 내역, 0 통장 출금 내역 (-1: 직접 입력)
        /// <summary>
        /// Raw values passed to SetBankCode and read in Window_Loaded; they stay null when
        /// SetBankCode is not called.
        /// </summary>
        private string m_sBankbook, m_sAmount, m_sDate, m_sGubun;

        public CashBookBankMoveDialog()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        /// <summary>
        /// 통장 거래내역 한 줄에서: _bankCode 1 입금(통장으로 들어옴), 0 출금; _bankbook 통장 코드; _amount 금액;
        /// _logCode 거래내역 코드; _date 거래일; _gubun 거래 구분(적요로 쓴다).
        /// </summary>
        public void SetBankCode(int _bankCode, string _bankbook, string _amount, string _logCode, string _date, string _gubun)
        {
            // Must be called before the window is shown, since Window_Loaded reads these fields
            // once to fill and lock the inputs.
            m_iBankCode = _bankCode;
            m_sBankbook = _bankbook;
            m_sAmount = _amount;
            // The log code is used twice: as b_logcode on the saved bank line, and as the bank_log
            // row updated after saving, the latter only when it is above 0.
            m_iBankLogCode = GMod.ConvertToInt(_logCode);
            m_sDate = _date;
            m_sGubun = _gubun;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            FillComboBoxUtil.Fill(cmbBankbook, BankbookTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, m_sBankbook);
            FillComboBoxUtil.Fill(cmbAcnt, CashBookAccountsTable.GetFillComboBoxDataWithParam(BizMode.BUY), FillComboBoxUtil.TopItemType.NONE);
            dtpDate.SelectedDate = DateTime.Today;

            // A bank-log origin (code 1 or 0) takes the direction, date, amount and 적요 from the
            // log; if its date does not parse, today's date stays.
            if (m_iBankCode >= 0)
            {
                rdoToBank.IsChecked = m_iBankCode == 1;
                rdoToCash.IsChecked = m_iBankCode == 0;
                DateTime dt;
                if (DateTime.TryParse(m_sDate, out dt)) dtpDate.SelectedDate = dt;
                txtAmount.Text = m_sAmount;
                txtDetail.Text = m_sGubun;
                // 거래내역에서 온 통장/금액/방향은 그대로 둔다
                rdoToBank.IsEnabled = rdoToCash.IsEnabled = cmbBankbook.IsEnabled = txtAmount.IsEnabled = false;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Builds one cash-book line and adds it to _dt so it can be inserted; both lines share the
        /// date, account and 적요, both carry transfer = 1, and only the bank line carries the
        /// bank-log code.
        /// </summary>
        private DataRow NewRow(DataTable _dt, sbyte _ctype, int _subcode, double _income, double _outlay)
        {
            DataRow dr = _dt.NewRow();
            dr["ocode"] = GVar.LoginUser.OfficeCode;
            dr["sdate"] = dtpDate.SelectedDate.Value.Date;
            dr["ctype"] = _ctype;
            dr["subcode"] = _subcode;
            dr["acntcode"] = GMod.ConvertToInt(cmbAcnt.SelectedValue);
            dr["detail"] = txtDetail.Text;
            dr["income"] = _income;
            dr["outlay"] = _outlay;
            dr["uname"] = string.Empty;
            dr["cname"] = string.Empty;
            dr["transfer"] = 1;
            dr["profit_yn"] = 0;
            dr["input1_type"] = 0;
            dr["b_logcode"] = _ctype == CTYPE_BANK ? m_iBankLogCode : 0;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;
            _dt.Rows.Add(dr);
            return dr;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            double dAmount;
            // Thousands separators are stripped before parsing, so "50,000" becomes 50000; text
            // that does not parse, zero or a negative amount stops the save.
            if (!double.TryParse(txtAmount.Text.Replace(",", ""), out dAmount) || dAmount <= 0)
            {
                MessageBox.Show("금액을 입력하세요.", Title);
                return;
            }
            if (dtpDate.SelectedDate == null || cmbBankbook.SelectedValue == null)
            {
                MessageBox.Show("일자와 통장을 고르세요.", Title);
                return;
            }

            int iBankbook = GMod.ConvertToInt(cmbBankbook.SelectedValue);
            bool bToBank = rdoToBank.IsChecked == true;

            var dbObject = new CashBookTable(GVar.Db);
            DataTable dt = new DataTable();
            foreach (string col in new[] { "code", "ocode", "sdate", "ctype", "subcode", "acntcode", "detail", "income", "outlay", "uname", "cname",
                "transfer", "profit_yn", "input1_type", "b_logcode", "data_creator", "data_updater" })
                dt.Columns.Add(col, typeof(object));

            // Cash-to-bank example with 50000: cash line income 0 / outlay 50000, bank line income
            // 50000 / outlay 0; the other direction swaps both pairs.
            DataRow drCash = NewRow(dt, CTYPE_CASH, 0, bToBank ? 0 : dAmount, bToBank ? dAmount : 0);
            DataRow drBank = NewRow(dt, CTYPE_BANK, iBankbook, bToBank ? dAmount : 0, bToBank ? 0 : dAmount);

            // The inserts run in order and stop at the first failure; if the bank line fails while
            // the cash line already holds a code, the cash line is deleted, so no half transfer is
            // left.
            if (!dbObject.InsertRow(drCash, true) || !dbObject.InsertRow(drBank, true))
            {
                if (drCash["code"] != DBNull.Value) dbObject.DeleteRow(drCash["code"].ToString(), true);
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // a cash-book line is linked as linktype 2, as BankbookRecvPaySaveWindow and BankAccountLinkUC link it
            if (m_iBankLogCode > 0)
            {
                // The bank line's code, filled in by its insert, becomes the link that ties the
                // bank-log entry to this transfer.
                GVar.Db.ExecuteNonQuery("UPDATE bank_log SET linkcode = @link, linktype = 2, data_updater = @user WHERE code = @code", new DbParameter[] {
                    GVar.Db.CreateDbParameter("@link", drBank["code"]), GVar.Db.CreateDbParameter("@user", GVar.LoginUser.UserCode),
                    GVar.Db.CreateDbParameter("@code", m_iBankLogCode) });
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes the dialog and reports a completed save to the caller of
            // ShowDialog.
            DialogResult = true;
        }
    }
}
