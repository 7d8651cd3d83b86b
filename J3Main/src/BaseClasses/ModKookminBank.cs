/*
 * Runs bank banking operations through an external client executable, behind one lazily created
 * instance. Each public operation builds a JSON request body from its parameters and passes it to
 * ExecuteApi with an API_TYPE; s_tranCodeMap turns that API_TYPE into the transaction code given
 * to the executable. ExecuteApi needs LoadAuthInfo to have succeeded first, because it copies the
 * stored login ID, password and service login ID into every body. It then exchanges the request
 * and response through temporary JSON files and parses the output into a JObject. Failures appear
 * as message boxes and a null return, not as thrown exceptions. The GetDataTable_ wrappers build
 * on the JObject methods: they turn a failed or non-"0000" result into null, and otherwise flatten
 * the response's "rec" array into a string-column DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using J3Main;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main.BaseClasses
{
    /// <summary>바로ERP를 통해 국민은행 API를 호출하고 결과를 받는 매니저</summary>
    public class ModKookminBank
    {
        #region 상수

        public const string TransferApprovalUrl = "https://obiz.kbstar.com/quics?page=C066733";

        #endregion 상수

        #region 싱글톤 인스턴스
        /// <summary>인스턴스</summary>
        public static ModKookminBank Instance => instance.Value;
        /// <summary>
        /// Lazy&lt;T&gt; delays construction until Instance is first read, and its default mode
        /// builds the object once even if several threads race to read it.
        /// </summary>
        private static readonly Lazy<ModKookminBank> instance = new Lazy<ModKookminBank>(() => new ModKookminBank());
        /// <summary>
        /// Private, so Instance is the only way to get an object. AuthInfo therefore lives on that
        /// one shared instance, and a LoadAuthInfo call anywhere affects every later request.
        /// </summary>
        private ModKookminBank()
        {
        }
        #endregion 싱글톤 인스턴스

        #region 바로ERP 거래코드 매핑

        /// <summary>API 엔드포인트 타입</summary>
        public enum API_TYPE
        {
            /// <summary>계좌성명 조회</summary>
            AccountOwnerName,
            /// <summary>계좌자금 조회</summary>
            AccountBalance,
            /// <summary>계좌거래내역 조회</summary>
            AccountHistory,
            /// <summary>10건이하 이체 요청</summary>
            TransferTenUnder,
            /// <summary>1200건이하 대량 이체 요청</summary>
            TransferBulk,
            /// <summary>1200건이하 급여 이체 요청</summary>
            TransferSalary,
            /// <summary>ERP 등록 내역 조회</summary>
            ErpRegistHistory,
            /// <summary>가상계좌 입금 조회(CMS_J01)</summary>
            VirtualAccountDeposit,
            /// <summary>가상계좌 정보 조회(CMS_J02)</summary>
            VirtualAccountInfo,
            /// <summary>출금계좌 목록 조회(CA0008)</summary>
            WithdrawAccountList,
            /// <summary>이체 결과 조회</summary>
            TransferResult,
            /// <summary>전계좌 목록 조회(당행)(CA0001LMLCB00)</summary>
            AllAccountList,
            /// <summary>타행계좌 목록 조회(오픈뱅킹)(CA0001LSELS28)</summary>
            OtherBankAccountList,
            /// <summary>이체 ERP 등록 내역 삭제</summary>
            ErpRegistDelete,
            /// <summary>오픈뱅킹 타행계좌 목록 조회(BFE72P80S1)</summary>
            OpenBankingOtherBankAccountList,
            /// <summary>오픈뱅킹 타행계좌 거래내역 조회(BFE72P20S9)</summary>
            OpenBankingOtherBankAccountHistory,
            /// <summary>자주쓰는 입금계좌 목록 조회(BFE72T72S4)</summary>
            FavoriteDepositAccountList,
            /// <summary>자주쓰는 입금계좌 등록/수정/삭제(BFE75T72R5)</summary>
            FavoriteDepositAccountManage,
            /// <summary>자주쓰는 입금계좌 순위변경(BFE75T72U0)</summary>
            FavoriteDepositAccountReorder,
            /// <summary>자주쓰는 입금계좌 그룹명 관리(BFE75T72R4)</summary>
            FavoriteDepositAccountGroupManage,
            /// <summary>최근 입금계좌 목록 조회(BFE72T72SA)</summary>
            RecentDepositAccountList,
        }

        /// <summary>
        /// ExecuteApi reads this map with the indexer. An API_TYPE with no entry throws
        /// KeyNotFoundException inside ExecuteApi's try, which shows a message box and returns
        /// null. Every enum member has an entry, so a new member needs its code added here too. The
        /// mapped string goes out as the -tran_cd argument.
        /// </summary>
        private static readonly Dictionary<API_TYPE, string> s_tranCodeMap = new Dictionary<API_TYPE, string>
        {
            { API_TYPE.AccountOwnerName,    "KFK12DF340" },
            { API_TYPE.AccountBalance,      "KFK124A240" },
            { API_TYPE.AccountHistory,      "KFK124A141" },
            { API_TYPE.TransferTenUnder,    "CA2010" },
            { API_TYPE.TransferBulk,        "CA1150" },
            { API_TYPE.TransferSalary,      "CA1031" },
            { API_TYPE.ErpRegistHistory,    "CB1101211" },
            { API_TYPE.VirtualAccountDeposit, "CMSJ01" },
            { API_TYPE.VirtualAccountInfo,  "CMSJ02" },
            { API_TYPE.WithdrawAccountList, "CA0008" },
            { API_TYPE.TransferResult,      "CB1101311" },
            // 국민은행 OpenAPI 계좌관리API
            { API_TYPE.AllAccountList,      "CA0001LMLCB00" },
            { API_TYPE.OtherBankAccountList, "CA0001LSELS28" },
            { API_TYPE.ErpRegistDelete,     "BFC73CB0U3" },
            // 국민은행 OpenAPI 조회API
            { API_TYPE.OpenBankingOtherBankAccountList,    "BFE72P80S1" },
            { API_TYPE.OpenBankingOtherBankAccountHistory, "BFE72P20S9" },
            { API_TYPE.FavoriteDepositAccountList,         "BFE72T72S4" },
            { API_TYPE.FavoriteDepositAccountManage,       "BFE75T72R5" },
            { API_TYPE.FavoriteDepositAccountReorder,      "BFE75T72U0" },
            { API_TYPE.FavoriteDepositAccountGroupManage,  "BFE75T72R4" },
            { API_TYPE.RecentDepositAccountList,           "BFE72T72SA" },
        };

        #endregion 바로ERP 거래코드 매핑

        #region DTO 클래스

        /// <summary>10건이하 이체 단건 요청 항목</summary>
        public class TenUnderTransferItem
        {
            public string MnrcvBankCode { get; set; }           // 입금은행코드
            public string MnrcvAccountNo { get; set; }          // 입금계좌번호
            /// <summary>
            /// A double, but every request builder casts it to long before turning it into a
            /// string, which drops the fraction. For example, 15000.75 is sent as "15000".
            /// </summary>
            public double TransferAmount { get; set; }          // 이체금액
            public string RequesterName { get; set; }           // 요청인명
            public string WithdrawAccountMemo { get; set; }     // 출금계좌메모
            public string Cms1 { get; set; }                    // CMS1
            public string Cms2 { get; set; }                    // CMS2
            public string Cms3 { get; set; }                    // CMS3
            /// <summary>
            /// This field, like the other optional ones in this item, is left out of the JSON when
            /// null or empty. Only the bank code, account number and amount are always sent.
            /// </summary>
            public string RemitterInputPayeeName { get; set; }  // 송금인입력수취인명 (rmtr_inpt_drawe_name)
        }

        /// <summary>대량이체 단건 요청 항목</summary>
        public class BulkTransferItem
        {
            public string BankCode { get; set; }                // 입금은행코드
            public string AccountNo { get; set; }              // 입금계좌번호
            public double TransferAmount { get; set; }         // 이체금액
            public string OwnerName { get; set; }              // 예금주명
            public string DepositMemo { get; set; }            // 입금통장메모
            public string WithdrawMemo { get; set; }           // 출금통장메모
            /// <summary>
            /// Defaults to "0" and, unlike the memo and CMS fields, is always written to
            /// "chrg_fee". Items that never set it still send a fee value.
            /// </summary>
            public string ChargeFee { get; set; } = "0";        // 수수료
            public string Cms1 { get; set; }                    // CMS1
            public string Cms2 { get; set; }                    // CMS2
            public string Cms3 { get; set; }                    // CMS3
            public string Memo { get; set; }                    // 비고
        }

        /// <summary>급여이체 단건 요청 항목</summary>
        public class SalaryTransferItem
        {
            public string BankCode { get; set; }
            public string AccountNo { get; set; }
            public double TransferAmount { get; set; }
            public string OwnerName { get; set; }
            /// <summary>
            /// In salary items the deposit memo is always written as "rmk", even when empty. In
            /// bulk items the same field is written only when non-empty.
            /// </summary>
            public string DepositMemo { get; set; }
            public string WithdrawMemo { get; set; }
            public string Memo { get; set; }
        }

        /// <summary>
        /// Serialized by DeleteTransferRegist. Every property except RegistNo is always sent;
        /// RegistNo is added as "regi_prcss_no" only when it is non-empty.
        /// </summary>
        public class TransferDeleteItem
        {
            public string RegiYmd { get; set; }                 // 등록일자
            public string UserBankingLoginId { get; set; }      // 사용자인터넷뱅킹로그인ID
            public string ConsumerBankingLoginId { get; set; }  // 소비자인터넷뱅킹로그인ID
            public string ErpRegistNo { get; set; }             // ERP등록정리번호
            public string CorpBizCode { get; set; }             // 법인사업자코드
            public string RegistNo { get; set; }                // 등록정리번호
        }

        /// <summary>
        /// Used by ManageFavoriteDepositAccount and by ReorderFavoriteDepositAccount, and each
        /// reads a different subset. Manage uses bank code, account number, alias, group code,
        /// remark and phone. Reorder uses only bank code, account number and Rank. Properties
        /// outside the subset are ignored.
        /// </summary>
        public class FavoriteAccountItem
        {
            public string MnrcvBankCode { get; set; }
            public string MnrcvAccountNo { get; set; }
            public string AccountAlias { get; set; }
            public string Remark { get; set; }
            public string AccountGroupCode { get; set; }
            public string Rank { get; set; }
            public string PhoneNo { get; set; }
        }

        #endregion DTO 클래스

        #region 인증 정보 (로그인 ID/PWD)

        /// <summary>인터넷뱅킹ID/비밀번호로 로그인하기 위한 인증정보</summary>
        public class KbAuthInfo
        {
            /// <summary>
            /// ExecuteApi copies all three of these values into every request body. UserPwd holds
            /// the already decrypted password, not the stored ciphertext.
            /// </summary>
            public string LoginId { get; set; }     // 인터넷뱅킹 접속ID
            public string UserPwd { get; set; }     // 전자금융 비밀번호
            public string SvcLoginId { get; set; }  // 서비스제공자로그인ID
        }

        /// <summary>현재 인증 정보 (LoadAuthInfo로 로드)</summary>
        public KbAuthInfo AuthInfo { get; private set; }

        /// <summary>지정 사업장의 계좌 정보로 인증 정보를 로드 (사업장별 인터넷뱅킹ID/비밀번호 사용)</summary>
        /// <param name="_db">DB 인스턴스</param>
        /// <param name="_bankbookCode">은행계좌 키 (bankbook.nidx)</param>
        /// <param name="_officeCode">사업장 코드 (office.code), 생략 시 계좌의 ocode 사용</param>
        public bool LoadAuthInfo(Database _db, int _bankbookCode, int _officeCode = -1)
        {
            // 바로ERP 서비스제공자ID는 서버에서 받아옴
            if (string.IsNullOrEmpty(GVar.KB_BAROERP_SVC_ID)) GVar.UpdateServerURL_KookminBaroErp();
            // The service login ID comes from a global that is filled from the server only when
            // empty. It is then decrypted with CRYPT_KEY. If it is still empty after the refresh,
            // or decrypts to empty, the method fails before touching the database.
            var svcLoginId = string.IsNullOrEmpty(GVar.KB_BAROERP_SVC_ID) ? "" : Crypto.DecryptAES128(GVar.KB_BAROERP_SVC_ID, GVar.CRYPT_KEY);
            if (string.IsNullOrEmpty(svcLoginId))
            {
                MsgBox.ShowExclamation("국민은행 바로ERP 서비스제공자ID를 서버에서 받아오지 못했습니다.\r\n네트워크 상태를 확인하거나 관리자에게 문의하세요.", "국민은행 바로ERP");
                // All the early returns come before the assignment at the end. A failed call
                // therefore leaves any previously loaded AuthInfo in place.
                return false;
            }

            // _bankbookCode is the bankbook nidx, the same value GetFillComboBoxData_MyAccount
            // offers as its ValueField.
            var dr = _db.GetDataRow($"SELECT bankcode, ocode FROM bankbook WHERE nidx = {_bankbookCode}");
            // A missing row and a row whose bankcode is not the exact string "004" are rejected
            // the same way. Because the comparison is a string comparison, a stored value such as
            // "4" fails.
            if (dr == null || dr["bankcode"].ToString() != "004")
            {
                MsgBox.ShowExclamation("국민은행(004) 계좌가 아닙니다.", "국민은행 바로ERP");
                return false;
            }

            // -1 means "use the account's own office". Example: account 12 has ocode 3.
            // LoadAuthInfo(db, 12) reads the keys for office 3, while LoadAuthInfo(db, 12, 5)
            // reads office 5 whatever the account's ocode is.
            var officeCode = _officeCode != -1 ? _officeCode : Convert.ToInt32(dr["ocode"]);
            var drKey = _db.GetDataRow($"SELECT bank_login_id, bank_login_pwd FROM kb_baroerp_office_key WHERE ocode = {officeCode}");
            // Both the login ID and the stored password must be non-empty. A row with only one of
            // them counts as not registered.
            if (drKey == null || string.IsNullOrEmpty(drKey["bank_login_id"].ToString()) || string.IsNullOrEmpty(drKey["bank_login_pwd"].ToString()))
            {
                MsgBox.ShowExclamation("환경설정 > 1-9.기타 > 국민은행 바로ERP에서 해당 사업장의 인터넷뱅킹ID/비밀번호를 등록하세요.", "국민은행 바로ERP");
                return false;
            }

            var loginId = drKey["bank_login_id"].ToString();
            // The stored password is decrypted with the same CRYPT_KEY as the service ID, and only
            // the decrypted form is kept.
            var userPwd = Crypto.DecryptAES128(drKey["bank_login_pwd"].ToString(), GVar.CRYPT_KEY);

            // AuthInfo is replaced as a whole object, and only after every check has passed.
            AuthInfo = new KbAuthInfo
            {
                LoginId = loginId,
                UserPwd = userPwd,
                SvcLoginId = svcLoginId,
            };
            return true;
        }

        #endregion 인증 정보 (로그인 ID/PWD)

        #region Fill ComboBox Data (Account List)

        /// <summary>
        /// Builds the combo data for the signed-in user's office. It lists only accounts with
        /// bankcode '004', shows each as "name [acntnumber]" sorted by that text, and uses nidx as
        /// the value.
        /// </summary>
        internal static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_MyAccount()
        {
            var data = new FillComboBoxUtil.FillComboBoxData
            {
                ValueField = "nidx",
                DisplayField = "name",
            };
            var sql = "SELECT nidx, CONCAT(name, ' [', acntnumber, ']') AS name FROM bankbook";
            sql += " WHERE ocode=" + GVar.LoginUser.OfficeCode;
            sql += " AND bankcode='004'";
            sql += " ORDER BY name";
            data.FullSql = sql;
            return data;
        }

        #endregion Fill ComboBox Data (Account List)

        #region DataTable 생성 헬퍼

        /// <summary>이체 요청용 DataTable 생성</summary>
        internal static DataTable CreateTransferItemTable()
        {
            // An empty table shape; nothing in this class fills it. Every column is untyped
            // (string) except remainamount, which is decimal so amounts can be summed or compared
            // numerically.
            var table = new DataTable();
            table.Columns.Add("code");
            table.Columns.Add("comp_name");
            table.Columns.Add("mnrcv_bankcode");
            table.Columns.Add("mnrcv_bankname");
            table.Columns.Add("mnrcv_acctno");
            table.Columns.Add("mnrcv_accountholder");
            table.Columns.Add("remainamount", typeof(decimal));
            table.Columns.Add("tran_ip_naeyong");
            return table;
        }

        #endregion DataTable 생성 헬퍼

        #region 1. 계좌성명 조회

        /// <summary>예금주명 조회 (API-01 계좌성명 조회)</summary>
        /// <param name="_mnrcvBankCode">입금은행코드</param>
        /// <param name="_mnrcvAccountNo">입금계좌번호</param>
        /// <param name="_withdrawAcno">출금계좌번호</param>
        /// <param name="_transferAmount">이체금액</param>
        public JObject GetAccountOwnerName(string _mnrcvBankCode, string _mnrcvAccountNo, string _withdrawAcno = "", double _transferAmount = 0)
        {
            // The withdrawal account is always sent, even as an empty string when the caller omits
            // it.
            var body = new JObject
            {
                ["drwot_acno"]    = _withdrawAcno,
                ["mnrcv_bnk_cd"]  = _mnrcvBankCode,
                ["mnrcv_acno"]    = _mnrcvAccountNo,
            };
            // The amount is added only when positive, and truncated. For example, 0 or -5 leaves
            // "trsacc_amt" out, and 9999.9 becomes "9999".
            if (_transferAmount > 0) body["trsacc_amt"] = ((long)_transferAmount).ToString();
            return ExecuteApi(API_TYPE.AccountOwnerName, body);
        }

        #endregion 1. 계좌성명 조회

        #region 2. 계좌 잔액 조회

        /// <summary>계좌 잔액 조회 (API-02 계좌자금 조회)</summary>
        /// <param name="_accountNo">계좌번호</param>
        public JObject SelectAccountBalance(string _accountNo)
        {
            // The body holds only the account number; ExecuteApi adds the three authentication
            // fields.
            var body = new JObject
            {
                ["acno"] = _accountNo,
            };
            return ExecuteApi(API_TYPE.AccountBalance, body);
        }

        #endregion 2. 계좌 잔액 조회

        #region 3. 거래내역 조회

        /// <summary>계좌 거래내역 조회 (API-03 계좌거래내역 조회)</summary>
        /// <param name="_accountNo">계좌번호</param>
        /// <param name="_startYmd">조회시작일자(YYYYMMDD)</param>
        /// <param name="_endYmd">조회종료일자(YYYYMMDD)</param>
        /// <param name="_responseOrder">응답순서</param>
        /// <param name="_inquiryDivision">조회구분</param>
        public JObject GetAccountHistory(string _accountNo, string _startYmd, string _endYmd,
            string _responseOrder = "1", string _inquiryDivision = "")
        {
            // The response order defaults to "1" and is always sent. The inquiry division key
            // appears only when the caller passes a non-empty value.
            var body = new JObject
            {
                ["acno"]            = _accountNo,
                ["inqury_start_ymd"] = _startYmd,
                ["inqury_end_ymd"]   = _endYmd,
                ["rspns_way"]       = _responseOrder,
            };
            if (!string.IsNullOrEmpty(_inquiryDivision)) body["inqury_dstic"] = _inquiryDivision;
            return ExecuteApi(API_TYPE.AccountHistory, body);
        }

        /// <summary>계좌 거래내역을 DataTable로 반환</summary>
        public DataTable GetDataTable_AccountHistory(string _accountNo, string _startYmd, string _endYmd,
            string _responseOrder = "1", string _inquiryDivision = "")
        {
            var result = GetAccountHistory(_accountNo, _startYmd, _endYmd, _responseOrder, _inquiryDivision);
            // Null here means ExecuteApi failed: missing auth, missing executable, timeout,
            // exception, or empty output. In each case a message has already been shown, except
            // for empty output.
            if (result == null) return null;

            var rtnCode = result["rtn_code"]?.ToString();
            // A result with no rtn_code counts as success. A non-"0000" code becomes null here,
            // after ExecuteApi has already shown the code and message.
            if (!string.IsNullOrEmpty(rtnCode) && rtnCode != "0000") return null;

            // Success with no records gives an empty DataTable rather than null, so callers can
            // tell "no data" from "failed".
            return ConvertRecToDataTable(result);
        }

        #endregion 3. 거래내역 조회

        #region 4. 일괄이체

        /// <summary>일괄이체 (API-04 10건이하 이체)</summary>
        /// <param name="_withdrawAcno">출금계좌번호</param>
        /// <param name="_items">이체 항목 리스트</param>
        /// <param name="_registName">등록명</param>
        public JObject ExecuteTransfer_TenUnder(string _withdrawAcno, List<TenUnderTransferItem> _items, string _registName = "")
        {
            // Items are serialized in list order. An empty list sends an empty "tran_req_data"
            // array. A null list throws here, before ExecuteApi, so no message box appears.
            var transferItems = new JArray();
            foreach (var item in _items)
            {
                var jItem = new JObject
                {
                    ["mnrcv_bnk_cd"] = item.MnrcvBankCode,
                    ["mnrcv_acno"]   = item.MnrcvAccountNo,
                    ["trsacc_amt"]   = ((long)item.TransferAmount).ToString(),
                };
                if (!string.IsNullOrEmpty(item.RequesterName))           jItem["reqnm"]          = item.RequesterName;           // 요청인명
                if (!string.IsNullOrEmpty(item.WithdrawAccountMemo))     jItem["drwot_acno_memo"] = item.WithdrawAccountMemo;    // 출금계좌메모
                if (!string.IsNullOrEmpty(item.Cms1))                    jItem["cms1"]             = item.Cms1;
                if (!string.IsNullOrEmpty(item.Cms2))                    jItem["cms2"]             = item.Cms2;
                if (!string.IsNullOrEmpty(item.Cms3))                    jItem["cms3"]             = item.Cms3;
                if (!string.IsNullOrEmpty(item.RemitterInputPayeeName))  jItem["rmtr_inpt_drawe_name"] = item.RemitterInputPayeeName;
                transferItems.Add(jItem);
            }

            // The withdrawal account and fixed pwd value are always present. "rgnm" is added only
            // for a non-empty registration name. The authentication fields are appended later by
            // ExecuteApi.
            var body = new JObject
            {
                ["drwot_acno"]    = _withdrawAcno,
                ["pwd"]           = "0000",  // 하드코딩
                ["tran_req_data"] = transferItems,
            };
            if (!string.IsNullOrEmpty(_registName)) body["rgnm"] = _registName;
            return ExecuteApi(API_TYPE.TransferTenUnder, body);
        }

        #endregion 4. 일괄이체

        #region 5. 대량이체

        /// <summary>대량이체 (1200건이하 대량 이체)</summary>
        /// <param name="_items">이체 항목 리스트</param>
        /// <param name="_fileName">대량처리파일명</param>
        /// <param name="_registName">등록명</param>
        public JObject ExecuteTransfer_Bulk(List<BulkTransferItem> _items, string _fileName = "", string _registName = "")
        {
            // Unlike the ten-or-fewer transfer, this body names no withdrawal account and carries
            // no pwd field. It holds only the items, the optional file and registration names, and
            // the authentication fields.
            var transferItems = new JArray();
            foreach (var item in _items)
            {
                // The item keys differ from the ten-or-fewer format ("bnk_cd", "acct_no",
                // "trn_amt" instead of "mnrcv_*"), so the two item classes are not
                // interchangeable.
                var jItem = new JObject
                {
                    ["bnk_cd"]       = item.BankCode,
                    ["acct_no"]      = item.AccountNo,
                    ["trn_amt"]      = ((long)item.TransferAmount).ToString(),
                    ["ownr_nm"]      = item.OwnerName,
                    ["chrg_fee"]     = item.ChargeFee,
                };
                if (!string.IsNullOrEmpty(item.DepositMemo))  jItem["rmk"]        = item.DepositMemo;
                if (!string.IsNullOrEmpty(item.WithdrawMemo)) jItem["drwot_rmk"]  = item.WithdrawMemo;
                if (!string.IsNullOrEmpty(item.Cms1))       jItem["cms1"]     = item.Cms1;
                if (!string.IsNullOrEmpty(item.Cms2))       jItem["cms2"]     = item.Cms2;
                if (!string.IsNullOrEmpty(item.Cms3))       jItem["cms3"]     = item.Cms3;
                if (!string.IsNullOrEmpty(item.Memo))       jItem["memo"]     = item.Memo;  // 비고
                transferItems.Add(jItem);
            }

            var body = new JObject
            {
                ["tran_req_data"] = transferItems,
            };
            // The file name and registration name are each sent only when non-empty. Omitting both
            // leaves "tran_req_data" as the only caller-supplied key.
            if (!string.IsNullOrEmpty(_fileName))   body["file_nm"] = _fileName;
            if (!string.IsNullOrEmpty(_registName)) body["rgnm"]    = _registName;
            return ExecuteApi(API_TYPE.TransferBulk, body);
        }

        #endregion 5. 대량이체

        #region 6. 급여이체

        /// <summary>급여이체 (1200건이하 급여 이체)</summary>
        /// <param name="_items">급여이체 항목 리스트</param>
        /// <param name="_fileName">대량처리파일명</param>
        /// <param name="_registName">등록명</param>
        public JObject ExecuteTransfer_Salary(List<SalaryTransferItem> _items, string _fileName = "", string _registName = "")
        {
            // The same item layout as the bulk transfer, without the fee and CMS fields, and sent
            // under the salary transaction code.
            var transferItems = new JArray();
            foreach (var item in _items)
            {
                var jItem = new JObject
                {
                    ["bnk_cd"]      = item.BankCode,
                    ["acct_no"]     = item.AccountNo,
                    ["trn_amt"]     = ((long)item.TransferAmount).ToString(),
                    ["ownr_nm"]     = item.OwnerName,
                    ["rmk"]         = item.DepositMemo,
                };
                if (!string.IsNullOrEmpty(item.WithdrawMemo)) jItem["drwot_rmk"] = item.WithdrawMemo;
                if (!string.IsNullOrEmpty(item.Memo))         jItem["memo"]      = item.Memo;
                transferItems.Add(jItem);
            }

            var body = new JObject
            {
                ["tran_req_data"] = transferItems,
            };
            if (!string.IsNullOrEmpty(_fileName))   body["file_nm"] = _fileName;
            if (!string.IsNullOrEmpty(_registName)) body["rgnm"]    = _registName;
            return ExecuteApi(API_TYPE.TransferSalary, body);
        }

        #endregion 6. 급여이체

        #region 7. ERP 등록 내역 조회

        /// <summary>이체 ERP 등록 내역 조회</summary>
        /// <param name="_startDate">조회시작일자(YYYYMMDD)</param>
        /// <param name="_endDate">조회종료일자(YYYYMMDD)</param>
        /// <param name="_inquiryDivision">조회구분</param>
        public JObject GetErpRegistHistory(string _startDate, string _endDate, string _inquiryDivision = "00")
        {
            // All three fields are always sent; the inquiry division falls back to "00" when the
            // caller gives none.
            var body = new JObject
            {
                ["inqury_start_dte"] = _startDate,
                ["inqury_end_dte"]   = _endDate,
                ["inqury_dstic"]     = _inquiryDivision,
            };
            return ExecuteApi(API_TYPE.ErpRegistHistory, body);
        }

        #endregion 7. ERP 등록 내역 조회

        #region 8. 가상계좌 입금 조회

        /// <summary>가상계좌 입금 조회 (CMS_J01)</summary>
        /// <param name="_startYmd">조회시작일자(YYYYMMDD)</param>
        /// <param name="_endYmd">조회종료일자(YYYYMMDD)</param>
        /// <param name="_inquiryDivision">조회구분</param>
        /// <param name="_inquiryId">조회ID</param>
        /// <param name="_virtualAcno">가상계좌번호</param>
        /// <param name="_accountCustomerName">계좌고객명</param>
        public JObject GetVirtualAccountDeposit(string _startYmd, string _endYmd, string _inquiryDivision,
            string _inquiryId = "", string _virtualAcno = "", string _accountCustomerName = "")
        {
            // The date range and inquiry division are required and always sent. The inquiry ID,
            // virtual account number and customer name are each added only when non-empty.
            var body = new JObject
            {
                ["inqury_start_ymd"] = _startYmd,
                ["inqury_end_ymd"]   = _endYmd,
                ["inqury_dstic"]     = _inquiryDivision,
            };
            if (!string.IsNullOrEmpty(_inquiryId))       body["inqury_id"]      = _inquiryId;
            if (!string.IsNullOrEmpty(_virtualAcno))     body["virt_acno"]      = _virtualAcno;
            if (!string.IsNullOrEmpty(_accountCustomerName)) body["acn_cust_nm"] = _accountCustomerName;
            return ExecuteApi(API_TYPE.VirtualAccountDeposit, body);
        }

        /// <summary>가상계좌 입금 조회를 DataTable로 반환</summary>
        public DataTable GetDataTable_VirtualAccountDeposit(string _startYmd, string _endYmd, string _inquiryDivision,
            string _inquiryId = "", string _virtualAcno = "", string _accountCustomerName = "")
        {
            // Follows the same null / non-"0000" / "rec" handling as GetDataTable_AccountHistory.
            var result = GetVirtualAccountDeposit(_startYmd, _endYmd, _inquiryDivision, _inquiryId, _virtualAcno, _accountCustomerName);
            if (result == null) return null;

            var rtnCode = result["rtn_code"]?.ToString();
            if (!string.IsNullOrEmpty(rtnCode) && rtnCode != "0000") return null;

            return ConvertRecToDataTable(result);
        }

        #endregion 8. 가상계좌 입금 조회

        #region 9. 가상계좌 정보 조회

        /// <summary>가상계좌 정보 조회 (CMS_J02)</summary>
        /// <param name="_startYmd">조회시작일자(YYYYMMDD)</param>
        /// <param name="_endYmd">조회종료일자(YYYYMMDD)</param>
        /// <param name="_inquiryId">조회ID</param>
        /// <param name="_searchDivision">검색구분</param>
        /// <param name="_searchName">검색명</param>
        public JObject GetVirtualAccountInfo(string _startYmd, string _endYmd, string _inquiryId,
            string _searchDivision = "0", string _searchName = "")
        {
            // The inquiry ID is a required positional argument and is always sent, even if empty.
            // The search division defaults to "0". The search name is added only when non-empty.
            var body = new JObject
            {
                ["inqury_start_ymd"] = _startYmd,
                ["inqury_end_ymd"]   = _endYmd,
                ["inqury_id"]      = _inquiryId,
                ["serch_dstic"]    = _searchDivision,
            };
            if (!string.IsNullOrEmpty(_searchName)) body["serch_name"] = _searchName;
            return ExecuteApi(API_TYPE.VirtualAccountInfo, body);
        }

        #endregion 9. 가상계좌 정보 조회

        #region 10. 출금계좌 목록 조회

        /// <summary>출금계좌 목록 조회 (CA0008)</summary>
        public JObject GetWithdrawAccountList()
        {
            // An empty body is still passed because ExecuteApi writes into it. The request file
            // ends up holding only the three authentication fields.
            var body = new JObject();
            return ExecuteApi(API_TYPE.WithdrawAccountList, body);
        }

        #endregion 10. 출금계좌 목록 조회

        #region 11. 이체 결과 조회

        /// <summary>이체 결과 조회 (CB1101311)</summary>
        /// <param name="_startYmd">조회시작일자(YYYYMMDD)</param>
        /// <param name="_endYmd">조회종료일자(YYYYMMDD)</param>
        /// <param name="_inquiryDivision">조회구분</param>
        /// <param name="_erpRegistNo">ERP 등록 번호</param>
        public JObject SelectTransferResult(string _startYmd, string _endYmd,
            string _inquiryDivision = "00", string _erpRegistNo = "")
        {
            // "erpregno" is added only when an ERP registration number is given. Without it, the
            // inquiry covers the whole date range under the chosen division.
            var body = new JObject
            {
                ["inqury_start_ymd"] = _startYmd,
                ["inqury_end_ymd"]   = _endYmd,
                ["inqury_dstic"]     = _inquiryDivision,
            };
            if (!string.IsNullOrEmpty(_erpRegistNo)) body["erpregno"] = _erpRegistNo;
            return ExecuteApi(API_TYPE.TransferResult, body);
        }

        #endregion 11. 이체 결과 조회

        #region 12. 전계좌 목록 조회(당행)

        /// <summary>전계좌 목록 조회(당행) (CA0001LMLCB00)</summary>
        public JObject GetAllAccountList()
        {
            // A fresh empty JObject is passed, so the request carries only the authentication
            // fields.
            return ExecuteApi(API_TYPE.AllAccountList, new JObject());
        }

        #endregion 12. 전계좌 목록 조회(당행)

        #region 13. 타행계좌 목록 조회(오픈뱅킹)

        /// <summary>타행계좌 목록 조회(오픈뱅킹) (CA0001LSELS28)</summary>
        /// <param name="_depositDivision">출금이체구분</param>
        /// <param name="_officeManageNo">부점관리번호</param>
        /// <param name="_ownBankYn">당행여부</param>
        public JObject GetOtherBankAccountList(string _depositDivision = "", string _officeManageNo = "", string _ownBankYn = "")
        {
            // Each filter is optional; calling with no arguments sends a body with only the
            // authentication fields.
            var body = new JObject();
            if (!string.IsNullOrEmpty(_depositDivision))  body["dpostdstic"] = _depositDivision;
            if (!string.IsNullOrEmpty(_officeManageNo))   body["bumgtno"]    = _officeManageNo;
            if (!string.IsNullOrEmpty(_ownBankYn))        body["owbnkyn"]    = _ownBankYn;
            return ExecuteApi(API_TYPE.OtherBankAccountList, body);
        }

        #endregion 13. 타행계좌 목록 조회(오픈뱅킹)

        #region 14. 이체 ERP 등록 내역 삭제

        /// <summary>이체 ERP 등록 내역 삭제</summary>
        /// <param name="_items">삭제 항목 리스트</param>
        public JObject DeleteTransferRegist(List<TransferDeleteItem> _items)
        {
            // The registration date, both login IDs, the ERP number and the business code go out
            // for every item, null or not. Only the registration number is conditional.
            var transferItems = new JArray();
            foreach (var item in _items)
            {
                var jItem = new JObject
                {
                    ["regi_ymd"]              = item.RegiYmd,
                    ["usr_www_bnkg_lgin_id"]  = item.UserBankingLoginId,
                    ["csm_www_bnkg_lgin_id"]  = item.ConsumerBankingLoginId,
                    ["erp_regi_prcss_no"]     = item.ErpRegistNo,
                    ["corp_bzwk_cd"]          = item.CorpBizCode,
                };
                if (!string.IsNullOrEmpty(item.RegistNo)) jItem["regi_prcss_no"] = item.RegistNo;
                transferItems.Add(jItem);
            }
            var body = new JObject { ["tran_req_data"] = transferItems };
            return ExecuteApi(API_TYPE.ErpRegistDelete, body);
        }

        #endregion 14. 이체 ERP 등록 내역 삭제

        #region 15. 오픈뱅킹 타행계좌 목록 조회

        /// <summary>오픈뱅킹 타행계좌 목록 조회 (BFE72P80S1)</summary>
        public JObject GetOpenBankingOtherBankAccountList()
        {
            return ExecuteApi(API_TYPE.OpenBankingOtherBankAccountList, new JObject());
        }

        #endregion 15. 오픈뱅킹 타행계좌 목록 조회

        #region 16. 오픈뱅킹 타행계좌 거래내역 조회

        /// <summary>오픈뱅킹 타행계좌 거래내역 조회 (BFE72P20S9)</summary>
        /// <param name="_instiStandardCode">금융기관표준코드</param>
        /// <param name="_accountNo">계좌번호</param>
        /// <param name="_inquiryDivisionCode">조회구분코드</param>
        /// <param name="_inquiryBaseCode">조회기준코드</param>
        /// <param name="_startYmd">조회시작일자(YYYYMMDD)</param>
        /// <param name="_startHms">조회시작시간(HHMMSS)</param>
        /// <param name="_endYmd">조회종료일자(YYYYMMDD)</param>
        /// <param name="_endHms">조회종료시간(HHMMSS)</param>
        /// <param name="_sortOrder">정렬순서</param>
        /// <param name="_prevInquiryTrackInfo">직전조회추적정보</param>
        public JObject GetOpenBankingOtherBankAccountHistory(string _instiStandardCode, string _accountNo,
            string _inquiryDivisionCode, string _inquiryBaseCode = "",
            string _startYmd = "", string _startHms = "", string _endYmd = "", string _endHms = "",
            string _sortOrder = "", string _prevInquiryTrackInfo = "")
        {
            // This API uses camelCase keys, unlike the snake_case keys of the older transaction
            // codes. Only the institution code, account number and inquiry division code are
            // always present.
            var body = new JObject
            {
                ["instiStndCd"]  = _instiStandardCode,
                ["acno"]         = _accountNo,
                ["inquryDsticCd"] = _inquiryDivisionCode,
            };
            if (!string.IsNullOrEmpty(_inquiryBaseCode))     body["inquryBaseCd"]    = _inquiryBaseCode;
            if (!string.IsNullOrEmpty(_startYmd))            body["startYmd"]        = _startYmd;
            if (!string.IsNullOrEmpty(_startHms))            body["startHms"]        = _startHms;
            if (!string.IsNullOrEmpty(_endYmd))              body["endYmd"]          = _endYmd;
            if (!string.IsNullOrEmpty(_endHms))              body["endHms"]          = _endHms;
            // The _sortOrder parameter is sent under the key "lnpSeq".
            if (!string.IsNullOrEmpty(_sortOrder))           body["lnpSeq"]          = _sortOrder;
            if (!string.IsNullOrEmpty(_prevInquiryTrackInfo)) body["ritbfInquryTrackInfo"] = _prevInquiryTrackInfo;
            return ExecuteApi(API_TYPE.OpenBankingOtherBankAccountHistory, body);
        }

        /// <summary>오픈뱅킹 타행계좌 거래내역을 DataTable로 반환</summary>
        public DataTable GetDataTable_OpenBankingOtherBankAccountHistory(string _instiStandardCode, string _accountNo,
            string _inquiryDivisionCode, string _startYmd = "", string _endYmd = "", string _sortOrder = "")
        {
            // Passes base code "D" and empty strings for both times and for the previous-inquiry
            // tracking info. The checks above drop those empty values, so the body never carries
            // "startHms", "endHms" or "ritbfInquryTrackInfo".
            var result = GetOpenBankingOtherBankAccountHistory(_instiStandardCode, _accountNo, _inquiryDivisionCode,
                "D", _startYmd, "", _endYmd, "", _sortOrder, "");
            if (result == null) return null;

            var rtnCode = result["rtn_code"]?.ToString();
            if (!string.IsNullOrEmpty(rtnCode) && rtnCode != "0000") return null;

            return ConvertRecToDataTable(result);
        }

        #endregion 16. 오픈뱅킹 타행계좌 거래내역 조회

        #region 17. 자주쓰는 입금계좌 목록 조회

        /// <summary>자주쓰는 입금계좌 목록 조회 (BFE72T72S4)</summary>
        /// <param name="_accountGroupNo">계좌그룹번호(조회조건)</param>
        /// <param name="_mnrcvBankCode">입금은행코드(조회조건)</param>
        /// <param name="_mnrcvAccountNo">입금계좌번호(조회조건)</param>
        /// <param name="_accountAlias">계좌별칭(조회조건)</param>
        /// <param name="_remark">비고(조회조건)</param>
        public JObject GetFavoriteDepositAccountList(string _accountGroupNo = "", string _mnrcvBankCode = "",
            string _mnrcvAccountNo = "", string _accountAlias = "", string _remark = "")
        {
            // Every filter is optional and added only when non-empty. No arguments means an
            // unfiltered list request.
            var body = new JObject();
            if (!string.IsNullOrEmpty(_accountGroupNo)) body["acnGrpNo"]    = _accountGroupNo;
            if (!string.IsNullOrEmpty(_mnrcvBankCode))   body["mnrcvBnkCd"] = _mnrcvBankCode;
            if (!string.IsNullOrEmpty(_mnrcvAccountNo))  body["mnrcvAcno"] = _mnrcvAccountNo;
            if (!string.IsNullOrEmpty(_accountAlias))   body["acnAls"]      = _accountAlias;
            if (!string.IsNullOrEmpty(_remark))         body["rmark"]        = _remark;
            return ExecuteApi(API_TYPE.FavoriteDepositAccountList, body);
        }

        #endregion 17. 자주쓰는 입금계좌 목록 조회

        #region 18. 자주쓰는 입금계좌 등록/수정/삭제

        /// <summary>자주쓰는 입금계좌 등록/수정/삭제 (BFE75T72R5)</summary>
        /// <param name="_processDivisionCode">처리구분코드</param>
        /// <param name="_accountGroupNo">계좌그룹번호</param>
        /// <param name="_items">계좌 항목 리스트</param>
        public JObject ManageFavoriteDepositAccount(string _processDivisionCode, string _accountGroupNo,
            List<FavoriteAccountItem> _items)
        {
            // Alias and group code are always sent per item. Remark and phone appear only when
            // non-empty. Rank is ignored here; ReorderFavoriteDepositAccount is the method that
            // sends it.
            var transferItems = new JArray();
            foreach (var item in _items)
            {
                var jItem = new JObject
                {
                    ["mnrcvBnkCd"]    = item.MnrcvBankCode,
                    ["mnrcvAcno"]     = item.MnrcvAccountNo,
                    ["acnAls"]        = item.AccountAlias,
                    ["acnGrpCd"]      = item.AccountGroupCode,
                };
                if (!string.IsNullOrEmpty(item.Remark))   jItem["rmark"]    = item.Remark;
                if (!string.IsNullOrEmpty(item.PhoneNo))  jItem["cphnNo"]   = item.PhoneNo;
                transferItems.Add(jItem);
            }

            // The process division code says whether the items are registered, changed or removed.
            // The group number and the item array are always included.
            var body = new JObject
            {
                ["prcssDstcd"] = _processDivisionCode,
                ["acctGroupNo"] = _accountGroupNo,
                ["tran_req_data"] = transferItems,
            };
            return ExecuteApi(API_TYPE.FavoriteDepositAccountManage, body);
        }

        #endregion 18. 자주쓰는 입금계좌 등록/수정/삭제

        #region 19. 자주쓰는 입금계좌 순위변경

        /// <summary>자주쓰는 입금계좌 순위변경 (BFE75T72U0)</summary>
        /// <param name="_accountGroupNo">계좌그룹번호</param>
        /// <param name="_items">순위 변경할 계좌 항목 리스트 (입금은행코드, 입금계좌번호, 순위)</param>
        public JObject ReorderFavoriteDepositAccount(string _accountGroupNo, List<FavoriteAccountItem> _items)
        {
            var transferItems = new JArray();
            foreach (var item in _items)
            {
                // Each reorder entry carries only bank code, account number and rank. Rank is sent
                // as the string stored in the item.
                transferItems.Add(new JObject
                {
                    ["mnrcvBnkCd"] = item.MnrcvBankCode,
                    ["mnrcvAcno"]  = item.MnrcvAccountNo,
                    ["acnRankg"]   = item.Rank,
                });
            }
            var body = new JObject
            {
                ["acctGroupNo"]   = _accountGroupNo,
                ["tran_req_data"] = transferItems,
            };
            return ExecuteApi(API_TYPE.FavoriteDepositAccountReorder, body);
        }

        #endregion 19. 자주쓰는 입금계좌 순위변경

        #region 20. 자주쓰는 입금계좌 그룹명 관리

        /// <summary>자주쓰는 입금계좌 그룹명 관리 (BFE75T72R4)</summary>
        /// <param name="_processDivisionCode">처리구분코드</param>
        /// <param name="_accountGroupNo">계좌그룹번호</param>
        /// <param name="_accountGroupName">계좌그룹명</param>
        public JObject ManageFavoriteDepositAccountGroup(string _processDivisionCode, string _accountGroupNo = "",
            string _accountGroupName = "")
        {
            // Only the process division code is required. The group number and group name are each
            // sent only when non-empty, so a call can supply just one of them.
            var body = new JObject
            {
                ["prcssDstcd"] = _processDivisionCode,
            };
            if (!string.IsNullOrEmpty(_accountGroupNo))   body["acctGroupNo"] = _accountGroupNo;
            if (!string.IsNullOrEmpty(_accountGroupName)) body["acctGroupNm"] = _accountGroupName;
            return ExecuteApi(API_TYPE.FavoriteDepositAccountGroupManage, body);
        }

        #endregion 20. 자주쓰는 입금계좌 그룹명 관리

        #region 21. 최근 입금계좌 목록 조회

        /// <summary>최근 입금계좌 목록 조회 (BFE72T72SA)</summary>
        /// <param name="_startYmd">거래개시일자(YYYYMMDD)</param>
        /// <param name="_endYmd">거래종료일자(YYYYMMDD)</param>
        /// <param name="_depositorName">입금인명(조회조건)</param>
        /// <param name="_summary">적요(조회조건)</param>
        /// <param name="_withdrawAccountMemo">출금계좌메모(조회조건)</param>
        public JObject GetRecentDepositAccountList(string _startYmd, string _endYmd,
            string _depositorName = "", string _summary = "", string _withdrawAccountMemo = "")
        {
            // The start and end dates are always sent. The depositor name, summary and withdrawal
            // memo filters are optional.
            var body = new JObject
            {
                ["trsaccStartYmd"] = _startYmd,
                ["trsaccEndYmd"]   = _endYmd,
            };
            if (!string.IsNullOrEmpty(_depositorName))     body["dpstrName"]    = _depositorName;
            if (!string.IsNullOrEmpty(_summary))            body["sumry"]         = _summary;
            if (!string.IsNullOrEmpty(_withdrawAccountMemo)) body["drwotAcnMemo"] = _withdrawAccountMemo;
            return ExecuteApi(API_TYPE.RecentDepositAccountList, body);
        }

        #endregion 21. 최근 입금계좌 목록 조회

        #region Private Methods

        /// <summary>
        /// Static, and shared by every call. ExecuteApi sets it before starting the executable and
        /// clears it in its finally block. The wait loop pumps UI messages, so a second request
        /// started from the UI during that wait sees true and is refused.
        /// </summary>
        private static bool s_isBusy = false;

        /// <summary>환경설정에서 바로ERP 클라이언트(BaroERP.exe) 경로 조회</summary>
        private string GetExePath()
        {
            // Read from this PC's configuration. The empty default is what ExecuteApi treats as
            // "not configured".
            return GVar.ConfigPC.GetValue("국민은행_바로ERP_설치경로", "");
        }

        /// <summary>바로ERP exe를 호출하여 파일 기반으로 JSON 요청/응답 처리</summary>
        private JObject ExecuteApi(API_TYPE _type, JObject _body)
        {
            // Checked first, so a missing LoadAuthInfo call never gets as far as creating
            // temporary files.
            if (AuthInfo == null)
            {
                MsgBox.ShowExclamation("국민은행 바로ERP 로그인 정보가 없습니다. LoadAuthInfo()를 먼저 호출하세요.", "국민은행 바로ERP");
                return null;
            }

            // 환경설정에서 바로ERP 클라이언트 경로 확인
            var exePath = GetExePath();
            // Both an empty setting and a path to a file that no longer exists give the same "not
            // configured" message.
            if (string.IsNullOrEmpty(exePath) || !File.Exists(exePath))
            {
                MsgBox.ShowExclamation("국민은행 바로ERP 클라이언트(BaroERP.exe) 경로가 설정되지 않았습니다.\r\n환경설정 > 1-9.기타 > 국민은행 바로ERP에서 설치 경로를 지정하세요.", "국민은행 바로ERP");
                return null;
            }

            // 공통 인증 정보 주입
            _body["www_bnkg_lgin_id"] = AuthInfo.LoginId;
            // These writes change the caller's JObject in place and overwrite any keys with the
            // same names it already had. After the call, that body holds the plain password.
            _body["user_pwd"]        = AuthInfo.UserPwd;
            _body["svc_login_id"]    = AuthInfo.SvcLoginId;

            // 임시 파일 경로 생성
            var tempDir = Path.Combine(Path.GetTempPath(), "kb_baroerp");
            // CreateDirectory does nothing if the folder already exists, so every call can run it.
            Directory.CreateDirectory(tempDir);
            // The "N" format gives 32 hex digits with no hyphens. Each call gets a matching pair
            // such as "<id>_in.json" and "<id>_out.json" that cannot collide with leftovers from
            // other calls.
            var fileId = Guid.NewGuid().ToString("N");
            var inputFile  = Path.Combine(tempDir, fileId + "_in.json");
            var outputFile = Path.Combine(tempDir, fileId + "_out.json");

            // This refusal returns before the try block, so the finally below does not run. The
            // flag stays owned by the call in progress, and no files have been written.
            if (s_isBusy)
            {
                MsgBox.ShowExclamation("이전 요청을 처리 중입니다. 잠시 후 다시 시도하세요.", "국민은행 바로ERP");
                return null;
            }

            s_isBusy = true;
            try
            {
                // 요청 JSON 파일 저장
                var encoding = Encoding.GetEncoding(949);
                // The same code page is used to write this request, decode the process's
                // stdout/stderr and read the output file, so the executable must use that encoding
                // for both files.
                File.WriteAllText(inputFile, _body.ToString(), encoding);

                // 바로ERP exe 실행
                var psi = new ProcessStartInfo
                {
                    FileName               = exePath,
                    Arguments              = $"-tran_cd:{s_tranCodeMap[_type]} -input:\"{inputFile}\" -output:\"{outputFile}\"",
                    WorkingDirectory       = Path.GetDirectoryName(exePath),
                    UseShellExecute        = false,
                    CreateNoWindow         = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError  = true,
                    StandardOutputEncoding = encoding,
                    StandardErrorEncoding  = encoding,
                };

                // The start info above runs the executable from its own folder with no window. It
                // passes arguments like -tran_cd:CA2010 -input:"<temp>\kb_baroerp\<id>_in.json"
                // -output:"...<id>_out.json", with both streams redirected into these builders.
                var sbOut = new StringBuilder();
                var sbErr = new StringBuilder();
                var timedOut = false;
                // Only assigned inside the process block: -1 after a timeout, otherwise the real
                // exit code. It is used only in the missing-output-file message.
                int exitCode;

                WaitDialog waitDialog = null;
                // A failure to create the wait dialog is swallowed and the request continues
                // without it. This includes GetWaitOwner throwing when no WPF Application is
                // running.
                try { waitDialog = new WaitDialog(GetWaitOwner(), "국민은행 바로ERP 처리 중입니다. 잠시만 기다려 주세요."); } catch { waitDialog = null; }
                try
                {
                    using (var process = Process.Start(psi))
                    {
                        // The handlers run on thread-pool threads. A null Data marks the end of a
                        // stream and is not appended.
                        process.OutputDataReceived += (s, ev) => { if (ev.Data != null) sbOut.AppendLine(ev.Data); };
                        process.ErrorDataReceived  += (s, ev) => { if (ev.Data != null) sbErr.AppendLine(ev.Data); };
                        // Asynchronous reads start before the wait, so a child that writes a lot
                        // of output cannot block on a full pipe while this method polls for exit.
                        process.BeginOutputReadLine();
                        process.BeginErrorReadLine();

                        // WaitForExit(30초) + Kill (UI 스레드이므로 유한 대기 후 강제 종료)
                        var sw = System.Diagnostics.Stopwatch.StartNew();
                        bool exited;
                        // Polls every 100 ms and calls DoEvents between polls so the UI and wait
                        // dialog keep repainting. The loop gives up once 30000 ms have passed. For
                        // example, a call that finishes in 250 ms exits on about the third poll;
                        // one still running after 30 s is killed. The real wait can run a little
                        // past 30 s because of the last poll and DoEvents time.
                        while (!(exited = process.WaitForExit(100)))
                        {
                            UiHelper.DoEvents();
                            if (sw.ElapsedMilliseconds > 30000L) break;
                        }

                        if (!exited)
                        {
                            // Only the started process is killed. The output file it may have
                            // partly written is still removed in the outer finally.
                            process.Kill();
                            timedOut = true;
                        }
                        else
                        {
                            // The parameterless WaitForExit, called after a timed wait has
                            // returned true, waits for the asynchronous output handlers to drain.
                            // sbOut and sbErr are therefore complete before they are read.
                            process.WaitForExit();
                        }
                        exitCode = timedOut ? -1 : process.ExitCode;
                    }
                }
                finally
                {
                    // Closed in finally, so the dialog goes away even when starting the process
                    // throws.
                    waitDialog?.Close();
                }

                // A timeout returns before the output file is checked, so a partial response is
                // never parsed.
                if (timedOut)
                {
                    MsgBox.ShowExclamation("국민은행 바로ERP 응답 시간이 초과되었습니다.", "국민은행 바로ERP");
                    return null;
                }

                var stdout = sbOut.ToString();
                var stderr = sbErr.ToString();

                // 출력 파일 읽기
                if (!File.Exists(outputFile))
                {
                    // exe 표준 출력/에러로 실패 원인 안내
                    var detail = $"종료코드:{exitCode}";
                    // The detail shows the exit code, then the trimmed stderr, falling back to
                    // stdout only when stderr is blank. For example, exit code 2 with stderr
                    // "login failed" shows the code line followed by "login failed".
                    if (!string.IsNullOrWhiteSpace(stderr))
                        detail += "\r\n" + stderr.Trim();
                    else if (!string.IsNullOrWhiteSpace(stdout))
                        detail += "\r\n" + stdout.Trim();
                    MsgBox.ShowExclamation("국민은행 바로ERP 결과 파일을 찾을 수 없습니다.\r\n" + detail, "국민은행 바로ERP");
                    return null;
                }
                var responseStr = File.ReadAllText(outputFile, encoding);
                // An empty output file returns null without any message, unlike the other failure
                // paths.
                if (string.IsNullOrEmpty(responseStr)) return null;

                // JObject.Parse throws on malformed JSON or a root that is not an object. The
                // catch below turns that into a message box and null.
                var result = JObject.Parse(responseStr);

                var rtnCode = result["rtn_code"]?.ToString();
                // A non-"0000" code is shown to the user, but the parsed result is still returned.
                // Callers of the JObject methods must check rtn_code themselves, as the
                // GetDataTable_ wrappers do. A missing rtn_code raises no message.
                if (!string.IsNullOrEmpty(rtnCode) && rtnCode != "0000")
                    MsgBox.ShowExclamation($"국민은행 바로ERP 오류\r\n코드:{rtnCode}\r\n메시지:{result["rtn_msg"]}", "국민은행 바로ERP");

                return result;
            }
            catch (Exception ex)
            {
                // Every exception inside the try ends here as its message text and a null return,
                // including a missing map entry, file I/O and Process.Start failures.
                MsgBox.ShowExclamation(ex.Message, "국민은행 바로ERP");
                return null;
            }
            finally
            {
                // Runs on every path through the try: success, timeout, missing output and
                // exceptions. It clears the busy flag and removes both request and response files.
                s_isBusy = false;
                TryDeleteFile(inputFile);
                TryDeleteFile(outputFile);
            }
        }

        private static System.Windows.Window GetWaitOwner()
        {
            // Prefers whichever window is active and falls back to MainWindow. Without a current
            // WPF Application this throws, and the caller swallows that.
            return System.Windows.Application.Current.Windows.OfType<System.Windows.Window>()
                .FirstOrDefault(w => w.IsActive) ?? System.Windows.Application.Current.MainWindow;
        }

        private static void TryDeleteFile(string _path)
        {
            // Swallows delete errors, so a locked or already-removed file never replaces the real
            // result or error of ExecuteApi.
            try { if (File.Exists(_path)) File.Delete(_path); } catch { }
        }

        /// <summary>JSON 배열을 DataTable로 변환</summary>
        public static DataTable JsonArrayToDataTable(JArray _jsonArray)
        {
            // Every column is created without a type, so all values are stored as strings.
            var dt = new DataTable();

            // 모든 JSON 객체의 키를 컬럼으로 추가 (첫 row만 보면 누락되는 키 방지)
            foreach (JObject jo in _jsonArray)
                foreach (var prop in jo.Properties())
                    if (!dt.Columns.Contains(prop.Name)) dt.Columns.Add(prop.Name);

            // Each element is cast to JObject, so an array holding a non-object element throws
            // InvalidCastException. Nested objects or arrays are stored as their JSON text.
            foreach (JObject jo in _jsonArray)
            {
                var row = dt.NewRow();
                foreach (var prop in jo.Properties())
                    row[prop.Name] = prop.Value != null ? prop.Value.ToString() : "";
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>응답에서 rec 배열을 DataTable로 변환</summary>
        public static DataTable ConvertRecToDataTable(JObject _result)
        {
            var dt = new DataTable();
            // Null _result, a missing "rec" key, a "rec" that is not an array, and an empty array
            // all give an empty DataTable with no columns, never null.
            var record = _result?["rec"] as JArray;
            if (record == null || record.Count == 0) return dt;
            return JsonArrayToDataTable(record);
        }

        #endregion Private Methods
    }
}
