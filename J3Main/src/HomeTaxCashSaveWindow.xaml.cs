/*
 * Turns one unprocessed purchase record from buy_h_tax_m, found by the approval number passed to
 * the constructor, into a new cashbook entry. On load it gets the empty cashbook layout, adds a
 * new row and pre-fills detail, amount, ocode and date from the tax record. If no matching
 * unprocessed record exists, the window closes. On save it checks the two finder selections,
 * copies the controls into the row, validates and inserts it, then writes the new cashbook code
 * into the tax record's h_cashno. DialogResult is set to true only after a successful insert.
 */
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main {
    /// <summary>
    /// HomeTaxCashSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HomeTaxCashSaveWindow : Window {
        /// <summary>
        /// Cashbook table helper that supplies the new row, validates it and inserts it.
        /// </summary>
        private CashBookTable m_dbObject;

        /// <summary>
        /// Holds the single cashbook row being built; every method works on Rows[0].
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// The matched tax record; only its first row is read.
        /// </summary>
        private DataTable m_dtTable_HomeTax;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Approval number used to look up the tax record.
        /// </summary>
        private String m_Code;
        /// <summary>
        /// Starts as "-1" and holds the inserted cashbook code once DbInsert succeeds;
        /// UpdateHomeTax writes it unquoted into h_cashno.
        /// </summary>
        private String m_CashCode;

        /// <summary>
        /// Must be set before the window loads, because Window_Loaded passes it to the sub-code
        /// finder and HomeTaxLoad stores it in the row's ocode; otherwise it stays 0.
        /// </summary>
        public int m_Ocode { get; set; }

        public HomeTaxCashSaveWindow(String _Code)
        {
            this.InitializeComponent();

            this.m_dbObject = new CashBookTable(GVar.Db);

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

            this.m_Code = _Code;
            this.m_CashCode = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, this.m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.txtAmount.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            this.dtpDealdate.DateTime = System.DateTime.Today;

            J3Main.CashBookSubCodeFindWindow.Params cashBookSubCode_params = new CashBookSubCodeFindWindow.Params("");
            cashBookSubCode_params.Ocode = m_Ocode;

            this.fbCashBookSubCode.Parms = cashBookSubCode_params;

            // The order matters: LoadSaveData supplies the table that GetNewRow fills, and
            // HomeTaxLoad writes into Rows[0] of that table.
            if (this.LoadSaveData() == false)
            {
                MessageBox.Show("경비처리 준비시 오류가 발생하였습니다.", "확인");
                this.Close();
                return;
            }

            this.m_dbObject.GetNewRow(this.m_dtTable);

            if (this.HomeTaxLoad() == false)
            {
                MessageBox.Show("국세청자료를 가져오는데 오류가 발생하였거나\n해당 자료는 이미 매입 또는 경비처리가 되어 있습니다.", "확인");
                this.Close();
                return;
            }
        }

        private Boolean HomeTaxLoad()
        {
            String sql = "SELECT";
            sql += " a.h_appv_no, a.h_tax_type, a.h_writedate, a.h_issuedate, a.h_transdate,";
            sql += " a.h_comp_name, a.h_tot_amt, a.h_pname, a.h_taxno";
            sql += " FROM buy_h_tax_m AS a";
            sql += " WHERE";
            // Doubling apostrophes keeps the value inside the SQL literal, and a null code becomes
            // an empty string instead of throwing.
            sql += " a.h_appv_no = '" + (this.m_Code ?? string.Empty).Replace("'", "''") + "'";
            // Only records not yet linked to a tax document or a cashbook entry are loaded, so an
            // already processed record yields no rows and the window closes.
            sql += " AND a.h_taxno IS NULL";
            sql += " AND a.h_cashno IS NULL";
            
            // A null table means the query failed; an empty one means no record, or it was already
            // processed. Both close the window.
            this.m_dtTable_HomeTax = GVar.Db.GetDataTable(sql, true);

            if (this.m_dtTable_HomeTax == null)
            {
                return false;
            }

            if (this.m_dtTable_HomeTax.Rows.Count == 0)
            {
                // 국세청 자료가 없거나 또는 경비처리되었거나
                return false;
            }

            // Detail and amount come from the first row's h_pname and h_tot_amt.
            this.txtDetail.Text = this.m_dtTable_HomeTax.Rows[0]["h_pname"].ToString();
            this.txtAmount.Text = this.m_dtTable_HomeTax.Rows[0]["h_tot_amt"].ToString();

            this.m_dtTable.Rows[0]["ocode"] = this.m_Ocode;
            this.m_dtTable.Rows[0]["sdate"] = System.DateTime.Today;
            this.m_dtTable.Rows[0]["detail"] = this.m_dtTable_HomeTax.Rows[0]["h_pname"].ToString();

            // Makes these pre-filled values the row's original values and marks the row Unchanged.
            this.m_dtTable.Rows[0].AcceptChanges();

            return true;
        }

        private bool LoadSaveData()
        {
            String strSQL = string.Empty;

            // Only the column layout of cashbook is needed from this query, for the row that
            // GetNewRow adds.
            strSQL = "SELECT * FROM cashbook WHERE code = -1";

            this.m_dtTable = GVar.Db.GetDataTable(strSQL, true);

            if (m_dtTable == null)
            {
                return false;
            }

            return true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts like the save button, but only while that button is
            // enabled.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                if (this.btnSave.IsEnabled == true) {
                    ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;
                }
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.dtpDealdate.Focus();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button first takes it away from the field being edited before
            // its value is read.
            if (this.btnSave.IsFocused == false) {
                this.btnSave.Focus();
            }

            // An empty code in either finder stops the save, shows a message and focuses that
            // finder.
            if (this.fbCashBookSubCode.Code == "") {
                MessageBox.Show("[결제구분] " + Properties.Resources.Str06320, "확인");
                this.fbCashBookSubCode.Focus();
                return;
            }

            if (this.fbCashBookAcnt.Code == "") {
                MessageBox.Show("[계정명] " + Properties.Resources.Str06320, "확인");
                this.fbCashBookAcnt.Focus();
                return;
            }

            if (AssignData() == false) {
                return;
            }

            if (IsValid() == false) {
                return;
            }

            // UpdateHomeTax runs only after the insert succeeds, so m_CashCode holds the new code;
            // its own result is not checked.
            if (DbInsert() == false) {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            UpdateHomeTax();

            DialogResult = true;
        }
        
        private void UpdateHomeTax() {
            String strSQL = string.Empty;

            strSQL = "";

            strSQL = "UPDATE buy_h_tax_m SET";
            strSQL = strSQL + " h_cashno = " + this.m_CashCode;
            strSQL += " WHERE";
            strSQL = strSQL + " h_appv_no = '" + this.m_dtTable_HomeTax.Rows[0]["h_appv_no"]?.ToString().Replace("'", "''") + "'";
            // The record is matched by both approval number and tax type; the tax type is written
            // unquoted.
            strSQL = strSQL + " AND h_tax_type = " + this.m_dtTable_HomeTax.Rows[0]["h_tax_type"]?.ToString();

            GVar.Db.ExecuteNonQuery(strSQL);
        }

        private bool AssignData() {
            int iSection = 0;
            int iProfits = 0;

            // Runs first because the account's section decides whether the amount is income or
            // outlay.
            this.GetCashSection(out iSection, out iProfits);

            // The sub-code's first character is the type, and the text from index 2 on is the
            // number. For example, "1-25" gives type 1 and subcode 25.
            SByte bType = Convert.ToSByte(this.fbCashBookSubCode.Code.Substring(0, 1));
            int iSubCode = Convert.ToInt32(this.fbCashBookSubCode.Code.Substring(2));

            DataRow dr = this.m_dtTable.Rows[0];

            TableBase.ChangedAssign(dr, "sdate", dtpDealdate.EditValue);
            TableBase.ChangedAssign(dr, "ctype", bType);
            TableBase.ChangedAssign(dr, "subcode", iSubCode);
            TableBase.ChangedAssign(dr, "acntcode", this.fbCashBookAcnt.Code);
            TableBase.ChangedAssign(dr, "detail", this.txtDetail.Text);

            // Section 0 puts the amount in income and clears outlay; any other section, such as 1,
            // puts it in outlay and clears income.
            if (iSection == 0) {
                TableBase.ChangedAssign(dr, "income", this.txtAmount.Value);
                TableBase.ChangedAssign(dr, "outlay", DBNull.Value);
            } else {
                TableBase.ChangedAssign(dr, "income", DBNull.Value);
                TableBase.ChangedAssign(dr, "outlay", this.txtAmount.Value);
            }

            TableBase.ChangedAssign(dr, "uname", this.txtUname.Text);
            TableBase.ChangedAssign(dr, "cname", this.txtCname.Text);

            TableBase.ChangedAssign(dr, "transfer", 0);
            TableBase.ChangedAssign(dr, "profit_yn", iProfits);

            TableBase.ChangedAssign(dr, "input1_type", 4); // 국세청등록

            return true;
        }

        private bool IsValid() {
            // On failure, shows the helper's message if it has one and focuses the control bound
            // to the failing field, if there is one and it can take focus.
            if (this.m_dbObject.IsValidInput(SaveMode.ADDNEW, this.m_dtTable.Rows[0]) == false) {
                if (this.m_dbObject.LastInvalidErrMessage != string.Empty) {
                    MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = J3Main.Modules.ControlsUtil.GetControlByFieldName(this.m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable == true) {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Both outputs stay 0 if the account code is not a number, the query fails or no account
        /// row matches. In that case the entry is treated as income with profit_yn 0.
        /// </summary>
        private void GetCashSection(out int _iSection, out int _iProfit) {
            _iSection = 0;
            _iProfit = 0;

            string strSQL = string.Empty;
            DataTable dtTable = null;

            long lAcntCode;
            if (long.TryParse(this.fbCashBookAcnt.Code, out lAcntCode) == false) {
                return;
            }

            strSQL = "SELECT * FROM cashbook_accounts WHERE code = " + lAcntCode.ToString();

            dtTable = GVar.Db.GetDataTable(strSQL, true);

            if (dtTable == null) {
                return;
            }

            if (dtTable.Rows.Count == 0) {
                return;
            }

            // The section column is read as text and parsed as an int.
            _iSection = int.Parse(dtTable.Rows[0]["section"].ToString());

            // profits_yn is cast straight to Boolean; true gives 1, and anything else gives 0.
            if ((Boolean)dtTable.Rows[0]["profits_yn"] == true) {
                _iProfit = 1;
            } else {
                _iProfit = 0;
            }
        }

        private bool DbInsert()
        {
            // Creator and updater are both set to the logged-in user.
            this.m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            this.m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (this.m_dbObject.InsertRow(this.m_dtTable.Rows[0], true) == false)
            {
                return false;
            }
            
            // The code read from the row after InsertRow is the value that UpdateHomeTax stores in
            // h_cashno.
            this.m_CashCode = this.m_dtTable.Rows[0]["code"].ToString();

            return true;
        }
    }
}
