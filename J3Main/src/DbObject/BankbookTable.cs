/*
 * Saves a bank account (bankbook) row together with two related tables. An insert writes the
 * bankbook record first, then an opening balance row in bankbook_begin, then an account_cust entry
 * that lets the account act as a customer. The order is required: the last two steps read the nidx
 * that the first step gets from GetLastInsertID and writes into the DataRow. License and config
 * flags in GVar decide which optional columns are written, and credential fields are encrypted in
 * the DataRow itself before storage. Deletion clears the child rows first; static helpers supply
 * names, display strings, combo box data and find box support.
 */
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject {
    /// <summary>
    /// bankbook 관련 정보를 다루는 클래스
    /// </summary>
    internal class BankbookTable : TableBase {

        #region 생성자
        public const Int32 CODE_MIN = 1;
        public const Int32 CODE_MAX = 9999;

        public const string BASE_TABLE = "bankbook";
        public const string BASE_TABLE_PK = "nidx";

        /// <summary>
        /// Rows in bankbook_begin are addressed by yyyymm together with bankbook_code, and
        /// bankbook_code holds the bankbook nidx.
        /// </summary>
        const string BEGIN_TABLE_NAME = "bankbook_begin";
        const string BEGIN_TABLE_PK1 = "yyyymm";
        const string BEGIN_TABLE_PK2 = "bankbook_code";

        public BankbookTable(Database _db)
            : base(_db, BASE_TABLE, BASE_TABLE_PK, true) { }
        #endregion

        #region 추상 메소드 구현
        /// <summary>
        /// 행 추가 후 결과를 확인하는 메소드
        /// </summary>
        /// <param name="_dtRow">저장할 row</param>
        /// <param name="_isCheckedValidity">True일 경우 IsValidInput()를 하지 않습니다.</param>
        /// <returns>저장 완료 결과 여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            // Stops at the first failing step. The later inserts depend on the nidx the first one
            // writes into the row, so the order cannot be changed.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
            if (!InsertBankBookTable(_dtRow)) return false;
            if (!InsertBankBookBeginTable(_dtRow)) return false;
            if (!InsertAccountCustomerTable(_dtRow)) return false;
            return true;
        }
        /// <summary>
        /// The column list and value list are built in parallel. Every optional column added to
        /// sSql needs an append under the same condition at the same position, or the column and
        /// value counts will differ.
        /// </summary>
        bool InsertBankBookTable(DataRow _dtRow) {
            string sSql = string.Empty;
            var subSb = new StringBuilder();
            sSql = "INSERT INTO bankbook (ocode, bankcode, name, acntnumber, accountholder, hidden, remarks"
                + ", data_created, data_creator, data_updater";

            // Credential columns exist in the statement only when an online bank license is
            // present; the matching values are appended in the same block below.
            if (GVar.License.OnlineBankLicenseNum > 0) {
                sSql += ", pwd, bid, bpwd, idnum, ipwd";
            }
            sSql += ", buse, part";

            sSql += ", acnt_code";  //계정코드@

            // 상점여부@
            sSql += ", shopyn";

            // 기본계좌@
            sSql += ", fixyn";

            if (GVar.License.IsCmsAutoYn) {
                sSql += ", autoyn, automsg";
            }

            sSql += ", line";

            // The column is written only when the add-on flag is on and the row's table actually
            // has kb_cms_acct_yn, so a DataTable loaded without that column still inserts.
            if (GVar.ConfigDB.AddonKookminBaroErp && _dtRow.Table.Columns.Contains("kb_cms_acct_yn")) {
                sSql += ", kb_cms_acct_yn";
            }

            sSql += ") VALUES (";
            m_db.InsertAppendN(subSb, _dtRow["ocode"]);
            m_db.InsertAppendA(subSb, _dtRow["bankcode"]);
            m_db.InsertAppendA(subSb, _dtRow["name"]);
            m_db.InsertAppendA(subSb, _dtRow["acntnumber"]);
            m_db.InsertAppendA(subSb, _dtRow["accountholder"]);
            m_db.InsertAppendN(subSb, _dtRow["hidden"]);
            m_db.InsertAppendA(subSb, _dtRow["remarks"]);
            m_db.InsertAppendN(subSb, "NOW()");
            m_db.InsertAppendN(subSb, _dtRow["data_creator"]);
            m_db.InsertAppendN(subSb, _dtRow["data_updater"]);

            // The row's own fields are overwritten with their encrypted form before being
            // appended. After the save, the DataRow holds the encrypted strings rather than what
            // was typed; bid is stored as entered.
            if (GVar.License.OnlineBankLicenseNum > 0) {
                _dtRow["pwd"] = Crypto.EncryptAES128(_dtRow["pwd"].ToString(), GVar.CRYPT_KEY);
                _dtRow["bpwd"] = Crypto.EncryptAES128(_dtRow["bpwd"].ToString(), GVar.CRYPT_KEY);
                _dtRow["idnum"] = Crypto.EncryptAES128(_dtRow["idnum"].ToString(), GVar.CRYPT_KEY);
                _dtRow["ipwd"] = Crypto.EncryptAES128(_dtRow["ipwd"].ToString(), GVar.CRYPT_KEY);

                m_db.InsertAppendA(subSb, _dtRow["pwd"]);
                m_db.InsertAppendA(subSb, _dtRow["bid"]);
                m_db.InsertAppendA(subSb, _dtRow["bpwd"]);
                m_db.InsertAppendA(subSb, _dtRow["idnum"]);
                m_db.InsertAppendA(subSb, _dtRow["ipwd"]);
            }
            m_db.InsertAppendN(subSb, _dtRow["buse"]);      //부서코드
            m_db.InsertAppendN(subSb, _dtRow["part"]);      //담당자코드

            m_db.InsertAppendA(subSb, _dtRow["acnt_code"]); // 계정코드@

            // 상점여부@
            m_db.InsertAppendN(subSb, _dtRow["shopyn"]);       // 상점여부@

            // 기본계좌@
            m_db.InsertAppendN(subSb, _dtRow["fixyn"]);        // 기본계좌

            if (GVar.License.IsCmsAutoYn) {
                m_db.InsertAppendN(subSb, _dtRow["autoyn"]);
                m_db.InsertAppendA(subSb, _dtRow["automsg"]);
            }

            m_db.InsertAppendN(subSb, _dtRow["line"]);

            if (GVar.ConfigDB.AddonKookminBaroErp && _dtRow.Table.Columns.Contains("kb_cms_acct_yn")) {
                m_db.InsertAppendN(subSb, _dtRow["kb_cms_acct_yn"]);
            }

            subSb.Append(")");
            sSql += subSb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

            Int32 nNewNidx = m_db.GetLastInsertID();
            _dtRow[KeyField] = nNewNidx;      //그리드에 
            // When the new account is the default, InitFixYn clears fixyn on every other account
            // of the same ocode. The casts require fixyn and ocode to be non-null.
            if ((Boolean)_dtRow["fixyn"]) InitFixYn(nNewNidx, (Int32)_dtRow["ocode"]);
            return true;
        }

        bool InsertBankBookBeginTable(DataRow _dtRow) {
            string sSql = string.Empty;
            var subSb = new StringBuilder();

            // bankbook_code takes the new nidx, and yyyymm and begin_amount come from the row;
            // both are required by IsValidInput.
            sSql = $"INSERT INTO {BEGIN_TABLE_NAME} (yyyymm, bankbook_code, begin_amount, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(subSb, _dtRow[BEGIN_TABLE_PK1]);
            m_db.InsertAppendN(subSb, _dtRow[BASE_TABLE_PK]);
            m_db.InsertAppendN(subSb, _dtRow["begin_amount"]);
            m_db.InsertAppendN(subSb, "NOW()");
            m_db.InsertAppendN(subSb, _dtRow["data_creator"]);
            m_db.InsertAppendN(subSb, _dtRow["data_updater"]);

            subSb.Append(")");
            sSql += subSb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;
            return true;
        }

        bool InsertAccountCustomerTable(DataRow _dtRow) {
            string sSql = string.Empty;
            var subSb = new StringBuilder();

            // 등록코드 : "XB"(2), 통장코드(4)
            sSql = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, hidden, ccode_type, bankbook_code) VALUES (";
            // Code is XB followed by nidx padded to four digits: nidx 7 gives XB0007, and nidx
            // 12345 gives XB12345 because D4 only sets a minimum width.
            m_db.InsertAppendA(subSb, $"XB{_dtRow[BASE_TABLE_PK]:D4}");
            m_db.InsertAppendN(subSb, _dtRow["ocode"]);
            m_db.InsertAppendA(subSb, GetAccountCustName(_dtRow));
            m_db.InsertAppendA(subSb, _dtRow["acntnumber"]);
            m_db.InsertAppendN(subSb, _dtRow["hidden"]);
            // ccode_type marks the entry as coming from a bankbook, and bankbook_code links it
            // back; UpdateAccountCustomerTable and DeleteRow find it through bankbook_code.
            m_db.InsertAppendN(subSb, (Int32)AccountCustType.Bankbook);
            m_db.InsertAppendN(subSb, _dtRow[BASE_TABLE_PK]);
            subSb.Append(")");
            sSql += subSb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;
            return true;
        }

        string GetAccountCustName(DataRow _dtRow) {
            // Example: alias A and account name Payroll give "A Payroll". If the alias comes back
            // empty, Trim removes the leading space.
            return $"{BankTable.GetName(_dtRow["bankcode"].ToString(), m_db)} {_dtRow["name"]}".Trim();
        }

        /// <summary>
        /// 행 수정 후 결과를 확인하는 메소드
        /// </summary>
        /// <param name="_dtRow">저장할 row</param>
        /// <param name="_isCheckedValidity">True일 경우 IsValidInput()를 하지 않습니다.</param>
        /// <returns>저장 완료 결과 여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;
            if (!UpdateBankBookTable(_dtRow)) return false;
            if (!UpdateBankBookBeginTable(_dtRow)) return false;
            // The account_cust result is ignored, so an account with no matching account_cust row
            // still saves successfully.
            UpdateAccountCustomerTable(_dtRow);
            return true;
        }
        bool UpdateBankBookTable(DataRow _dtRow) {
            string sSql = string.Empty;
            var subSb = new StringBuilder();

            sSql = $"UPDATE {BASE_TABLE} SET ";
            m_db.UpdateAppendN(subSb, _dtRow, "ocode");
            m_db.UpdateAppendA(subSb, _dtRow, "bankcode");
            m_db.UpdateAppendA(subSb, _dtRow, "name");
            m_db.UpdateAppendA(subSb, _dtRow, "acntnumber");
            m_db.UpdateAppendA(subSb, _dtRow, "accountholder");
            m_db.UpdateAppendN(subSb, _dtRow, "hidden");
            m_db.UpdateAppendA(subSb, _dtRow, "remarks");
            m_db.UpdateAppendN(subSb, _dtRow, "data_updater");

            if (GVar.License.OnlineBankLicenseNum > 0) {
                _dtRow["pwd"] = Crypto.EncryptAES128(_dtRow["pwd"].ToString(), GVar.CRYPT_KEY);
                _dtRow["bpwd"] = Crypto.EncryptAES128(_dtRow["bpwd"].ToString(), GVar.CRYPT_KEY);
                _dtRow["idnum"] = Crypto.EncryptAES128(_dtRow["idnum"].ToString(), GVar.CRYPT_KEY);
                _dtRow["ipwd"] = Crypto.EncryptAES128(_dtRow["ipwd"].ToString(), GVar.CRYPT_KEY);

                m_db.UpdateAppendA(subSb, _dtRow, "pwd");
                m_db.UpdateAppendA(subSb, _dtRow, "bid");
                m_db.UpdateAppendA(subSb, _dtRow, "bpwd");
                m_db.UpdateAppendA(subSb, _dtRow, "idnum");
                m_db.UpdateAppendA(subSb, _dtRow, "ipwd");
            }
            m_db.UpdateAppendN(subSb, _dtRow, "buse");
            m_db.UpdateAppendN(subSb, _dtRow, "part");
            m_db.UpdateAppendA(subSb, _dtRow, "acnt_code");
            m_db.UpdateAppendN(subSb, _dtRow, "shopyn");       // 상점여부
            m_db.UpdateAppendN(subSb, _dtRow, "fixyn");       // 기본계좌

            if (GVar.License.IsCmsAutoYn) {
                m_db.UpdateAppendN(subSb, _dtRow, "autoyn");
                m_db.UpdateAppendA(subSb, _dtRow, "automsg");
            }

            m_db.UpdateAppendN(subSb, _dtRow, "line");

            if (GVar.ConfigDB.AddonKookminBaroErp && _dtRow.Table.Columns.Contains("kb_cms_acct_yn")) {
                m_db.UpdateAppendN(subSb, _dtRow, "kb_cms_acct_yn");
            }

            // nidx is numeric, so it goes into the WHERE clause unquoted.
            subSb.AppendFormat(" WHERE {0}={1}", BASE_TABLE_PK, _dtRow[BASE_TABLE_PK]);
            sSql += subSb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

            // Same rule as on insert: saving this account as the default clears fixyn on the
            // office's other accounts.
            if ((Boolean)_dtRow["fixyn"]) InitFixYn((Int32)_dtRow[BASE_TABLE_PK], (Int32)_dtRow["ocode"]);

            return true;
        }
        /// <summary>
        /// Example: office 3 has accounts 10, 11 and 12, and 11 is saved as the default. The
        /// statement runs fixyn = 0 WHERE ocode = 3 AND nidx &lt;&gt; 11, which clears 10 and 12.
        /// The affected count is not checked, because zero is normal when the office has no other
        /// account.
        /// </summary>
        void InitFixYn(Int32 _iNidx, Int32 _iOcode) {
            string sSql = string.Empty;
            sSql = @"";
            sSql = @"UPDATE bankbook SET";
            sSql += " fixyn = 0";
            sSql += " WHERE";
            sSql += $" ocode = {_iOcode}";
            sSql += $" AND nidx <> {_iNidx}";
            m_db.ExecuteNonQuery(sSql);
        }

        bool UpdateBankBookBeginTable(DataRow _dtRow) {
            string sSql = string.Empty;
            var subSb = new StringBuilder();

            sSql = $"UPDATE {BEGIN_TABLE_NAME} SET ";
            m_db.UpdateAppendN(subSb, _dtRow, BEGIN_TABLE_PK1);
            m_db.UpdateAppendN(subSb, _dtRow, "begin_amount");
            m_db.UpdateAppendN(subSb, _dtRow, "data_updater");

            // yyyymm can itself be changed by this update, so the WHERE clause must use the value
            // the row had when loaded. A row with no Original version falls back to the current
            // value.
            object oldYyyymm = _dtRow.HasVersion(DataRowVersion.Original) ? _dtRow[BEGIN_TABLE_PK1, DataRowVersion.Original] : _dtRow[BEGIN_TABLE_PK1];
            subSb.AppendFormat(" WHERE {0}={1} and {2} = {3}", BEGIN_TABLE_PK1, oldYyyymm, BEGIN_TABLE_PK2, _dtRow[BASE_TABLE_PK]);
            sSql += subSb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;
            return true;
        }

        /// <summary>
        /// The entry is found by bankbook_code rather than by its XB code. This keeps co_name and
        /// comp_sn in step when the bank, name or account number changes.
        /// </summary>
        bool UpdateAccountCustomerTable(DataRow _dtRow) {
            string sSql = string.Empty;
            var subSb = new StringBuilder();

            sSql = "UPDATE account_cust SET ";
            m_db.UpdateAppendN(subSb, _dtRow, "ocode");
            m_db.UpdateAppendA(subSb, "co_name", GetAccountCustName(_dtRow));
            m_db.UpdateAppendA(subSb, "comp_sn", _dtRow["acntnumber"]);
            m_db.UpdateAppendN(subSb, _dtRow, "hidden");
            subSb.AppendFormat(" WHERE bankbook_code = {0}", _dtRow[BASE_TABLE_PK]);
            sSql += subSb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;
            return true;
        }

        /// <summary>
        /// 행을 삭제 후 결과를 확인하는 메소드
        /// </summary>
        /// <param name="_code">코드</param>
        /// <param name="_isCheckedValidity">True일 경우 IsValidDelete()를 하지 않습니다.</param>
        /// <returns>삭제 완료 결과 여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            // 관련된 테이블에 있는 데이터도 무조건 삭제
            m_db.ExecuteDeleteN(BEGIN_TABLE_NAME, BEGIN_TABLE_PK2, _code);
            m_db.ExecuteDeleteN("account_cust", BEGIN_TABLE_PK2, _code);
            m_db.ExecuteDeleteN("bank_log", BEGIN_TABLE_PK2, _code);

            // Only the parent delete decides the result. The child deletes above run first and
            // their counts are ignored, so an account with no begin, account_cust or bank_log rows
            // still deletes.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0) {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }


        // 검사 조건 : 통장(계좌) 추가, 수정 시 검사
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow) {
            // 기본 검사
            if (base.IsValidInput(_saveMode, _dtRow) == false) return false;

            // The checks run in order and stop at the first failure, so length limits are reported
            // before missing required fields.
            if (IsValidCaseMaxLength(Properties.Resources.Str01492, "acntnumber", _dtRow, 20) == false) return false;
            if (IsValidCaseMaxLength(Properties.Resources.Str02348, "name", _dtRow, 50) == false) return false;
            if (IsValidCaseMaxLength(Properties.Resources.Str01520, "accountholder", _dtRow, 100) == false) return false;
            if (IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false) return false;

            if (IsValidCaseRequired(Properties.Resources.Str01490, "bankcode", _dtRow) == false) return false;
            if (IsValidCaseRequired(Properties.Resources.Str01492, "acntnumber", _dtRow) == false) return false;
            if (IsValidCaseRequired(Properties.Resources.Str02348, "name", _dtRow) == false) return false;
            // 기초년월
            if (IsValidCaseRequired(Properties.Resources.Str03766, BEGIN_TABLE_PK1, _dtRow) == false) return false;
            // 기초잔액
            if (IsValidCaseRequired(Properties.Resources.Str03765, "begin_amount", _dtRow) == false) return false;

            // 출력순서
            if (IsValidCaseRange(Properties.Resources.Str14092, "line", _dtRow, 1, 999) == false) return false;
            // Account numbers must not repeat; the base helper receives the current save mode.
            if (IsValidCaseUniq(Properties.Resources.Str01492, "acntnumber", _dtRow, true, true, _saveMode) == false) return false;
            // At most one account per ocode may have kb_cms_acct_yn set. In edit mode the row's
            // own nidx is excluded, so re-saving the flagged account does not conflict with
            // itself. A DBNull or false flag skips the query.
            if (GVar.ConfigDB.AddonKookminBaroErp && _dtRow.Table.Columns.Contains("kb_cms_acct_yn") && _dtRow["kb_cms_acct_yn"] != DBNull.Value) {
                if ((bool)_dtRow["kb_cms_acct_yn"]) {
                    string sSql = @"SELECT nidx FROM bankbook WHERE ocode = " + _dtRow["ocode"]?.ToString() + " AND kb_cms_acct_yn = 1";

                    if (_saveMode == SaveMode.EDIT) {
                        sSql += $" AND nidx <> {_dtRow[BASE_TABLE_PK]}";
                    }
                    // Any returned nidx means another account of the office already holds the
                    // flag.
                    if (!string.IsNullOrEmpty(m_db.ExecuteScalar(sSql))) {
                        MessageBox.Show(@"이미 다른 계좌가 국민은행 바로ERP CMS(가상계좌)수집계좌로 지정되어 있습니다." + Environment.NewLine + @"먼저 그 계좌의 지정을 해제한 뒤 다시 시도하세요.");
                        return false;
                    }
                }
            }
            return true;
        }
        public override bool IsValidDelete(string _code) {
            if (!base.IsValidDelete(_code)) return false;
            // Runs after the base check, so a null code reaches this message only if the base lets
            // it through.
            if (_code == null) {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Each entry is a table, the column holding the bankbook nidx, and the label used in
            // the message. Any referencing row blocks deletion.
            string[,] sChildTableInfos1 = {
                { "customers", "bankbook_code_sale", Properties.Resources.Str01705 },   // 고객
                { "customers", "bankbook_code_buy", Properties.Resources.Str01705 },    // 고객
                { "payment", "bankbook_code", Properties.Resources.Str03761 },          // 출금
                { "receive", "bankbook_code", Properties.Resources.Str03762 }           // 입금
            };

            // ctype, subcode, remarks
            string[,] sChildTableInfos2 = {
                { "cashbook", "ctype", "subcode", Properties.Resources.Str03739 }       // 수불
            };

            if (IsOkForeignKeyChecks(_code, sChildTableInfos1, true) == false) return false;
            // cashbook is checked with the extra value "2", paired with the ctype and subcode
            // columns listed in sChildTableInfos2.
            if (IsOkForeignKeyChecks("2", _code, sChildTableInfos2, true) == false) return false;

            // 계좌관리 검사
            var accCustTable = new AccountCustTable(m_db);
            // The account_cust entry created for this account is checked last; if it cannot be
            // removed, Str03767 is shown.
            if (accCustTable.IsValidDeleteByOriginCode(_code, AccountCustType.Bankbook) == false) {
                MessageBox.Show(Properties.Resources.Str03767);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 새 행을 만들고 기본값을 정의하는 메소드
        /// </summary>
        /// <param name="_dtTable">dataTable</param>
        /// <returns>정의가 끝난 Row</returns>
        public override DataRow GetNewRow(DataTable _dtTable) {
            // ocode defaults to the logged-in user's office and yyyymm starts at 0. line starts at
            // 1, the lowest value the 1–999 range check in IsValidInput accepts.
            DataRow dr = base.GetNewRow(_dtTable);

            dr["ocode"] = GVar.LoginUser.OfficeCode;
            dr[BEGIN_TABLE_PK1] = 0;
            dr["line"] = 1;

            return dr;
        }
        #endregion

        #region 일반 조회 메소드
        public static string GetName(string _code, Database _db, string sName = "name") {
            // sName chooses the returned column, name by default. _code goes into the WHERE clause
            // unquoted, so it must be a numeric nidx.
            string sSql = $"SELECT {sName} FROM {BASE_TABLE} WHERE nidx = {_code}";
            return _db.ExecuteScalar(sSql, false);
        }

        public static string GetFullData(string _code, Database _db) {
            string sSql = string.Empty;

            // Produces "alias acntnumber holder"; the space before the holder is added only when
            // accountholder is not empty.
            sSql += $"SELECT CONCAT(b.bankalias, ' ', a.acntnumber, IF(a.accountholder = '', '', ' '), a.accountholder) as book_data FROM {BASE_TABLE} as a ";
            sSql += " INNER JOIN bank as b ON b.code = a.bankcode ";

            // A comma switches to an IN list. For example, "3,5" returns the two display strings
            // joined by commas, and Substring cuts the trailing comma.
            if (_code.Contains(",")) {
                string sResultBookData = string.Empty;

                sSql += $"WHERE nidx in ({_code})";

                DataTable dtBookData = GVar.Db.GetDataTable(sSql, true, false);

                for (int nIndex = 0; nIndex < dtBookData.Rows.Count; nIndex++) {
                    sResultBookData += dtBookData.Rows[nIndex]["book_data"].ToString() + ",";
                }
                return (sResultBookData.Substring(0, sResultBookData.Length - 1));
            } else {
                sSql += $"WHERE nidx = {_code}";
                return _db.ExecuteScalar(sSql, false);
            }
        }
        #endregion

        #region 추가된 조회 메소드
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData() {
            return new FillComboBoxUtil.FillComboBoxData { TableName = BASE_TABLE, ValueField = BASE_TABLE_PK, DisplayField = "name", SqlOrderBy = BASE_TABLE_PK };
        }
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Detail(bool _isUseMoney = true) {
            FillComboBoxUtil.FillComboBoxData _crmbData = new FillComboBoxUtil.FillComboBoxData();

            string sSql = string.Empty;
            if (_isUseMoney) {
                // With _isUseMoney, a fixed row with nidx 0 labelled 현금 is placed before the
                // accounts, so 0 means cash in this combo.
                sSql = " select 0 as nidx, '현금' as name from dual union all ";
            }

            // Only visible accounts of the login office are listed. The final order by nidx sorts
            // the whole union, which keeps the 0 row first.
            sSql += " select nidx, concat(b.bankalias,' ',a.name, ' ', a.acntnumber) as name from bankbook as a " +
                " inner join bank as b on a.bankcode = b.code " +
                " where " +
                " a.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " and a.hidden = 0 " +
                " order by nidx ";

            _crmbData.FullSql = sSql;
            _crmbData.ValueField = BASE_TABLE_PK;
            _crmbData.DisplayField = "name";
            return _crmbData;
        }
        #endregion

        #region static 클래스(IFindBox) 참조에 사용되는 static 클래스
        /// <summary>
        /// Connects the find box to bankbook data: it opens BankbookFindWindow and maps a chosen
        /// row to its nidx and name. GetNameByCode resolves a code back to a name through the
        /// static GetName.
        /// </summary>
        internal class DataFind : IFindBox {
            // 좌측 테이블에 대한 찾기 내용의 속성을 리턴하는 메소드 : 자동화되어 있슴
            public System.Windows.Window GetFindWindow(object _parms) {
                return new BankbookFindWindow(_parms);
            }
            // FindBox에 대한 속성을 리턴하는 메소드
            public FindWindowParamsBase GetFindParams() {
                return new BankbookFindWindow.Params("");
            }
            // 찾기를 통해서 얻은 DataRow로부터 키값과 이름을 리턴합니다.
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow) {
                _code = _dtRow[BASE_TABLE_PK].ToString();
                _name = _dtRow["name"].ToString();
            }


            // 코드값으로 부터 이름을 찾아서 리턴합니다.
            public string GetNameByCode(string _code, Database _db) {
                return GetName(_code, _db);
            }
        }
        #endregion
    }
}
