using System;
using System.Data;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// The calls to the outside services of the tax office (국세청): the business-status check of a
    /// business number (휴폐업 조회) and the HomeTax collection of tax-invoice details. Outside web services
    /// are not rebuilt here (PLAN.md): every call answers as when the service cannot be reached — the
    /// status check fails with a "400" message (its callers then ask whether to go on without it, as they
    /// do on a server fault), the HomeTax session check fails with its message, and the collection
    /// returns nothing.
    /// </summary>
    public static class GetCrnRequest
    {
        /// <summary>raised by the callers before each status check, lowered when the user goes on without it</summary>
        public static bool m_bCheckCrnYn = false;

        /// <summary>the service's answer when it cannot be reached</summary>
        public const string SERVICE_UNREACHABLE = "400: 국세청 사업자 상태조회 서비스에 연결할 수 없습니다.";

        /// <summary>
        /// 사업자번호(_compSn, dashes allowed)의 휴폐업 상태 조회. true: 계속사업자 (_result: the status text);
        /// false: 조회 실패 or 휴/폐업 (_result: the reason; "400" in it means the service failed).
        /// </summary>
        public static bool CheckCrnYn_API(string _compSn, out string _result)
        {
            _result = SERVICE_UNREACHABLE;
            return false;
        }

        /// <summary>홈택스 로그인 세션 확인. false: no session (_msg: why)</summary>
        public static bool HomeTaxSessionCheck(out string _msg)
        {
            _msg = "국세청 홈택스 서비스에 연결할 수 없습니다.";
            return false;
        }

        /// <summary>승인번호(_dtRow)의 전자세금계산서 상세 수집: the path of the collected file, "" when nothing was collected (_msg: why)</summary>
        public static string EtaxCollectDet(DataRow _dtRow, out string _msg)
        {
            _msg = "국세청 홈택스 서비스에 연결할 수 없습니다.";
            return string.Empty;
        }

        /// <summary>the rows of a collected file (EtaxCollectDet's result); no file is ever collected here</summary>
        public static DataTable EtaxCollectDetParsing(string _path)
        {
            throw new NotSupportedException("홈택스 상세자료 수집은 이 빌드에 없습니다.");
        }

        /// <summary>saves the collected detail rows of approval number _appvNo; no rows are ever collected here</summary>
        public static void InsertHomeTax_D(DataTable _dtDetail, BizMode _bizMode, string _appvNo)
        {
            throw new NotSupportedException("홈택스 상세자료 수집은 이 빌드에 없습니다.");
        }

        /// <summary>deletes the local file of a collection; no file is ever collected here</summary>
        public static void DelLocalXml(string _path)
        {
            if (!string.IsNullOrEmpty(_path) && System.IO.File.Exists(_path)) System.IO.File.Delete(_path);
        }

        /// <summary>
        /// 홈택스 자료의 상호명(_compName)을 거래처(_ccode)에 매핑해 둔다 (customers_h_sync): 다음 자료부터 같은 상호는
        /// 그 거래처로 연동된다. 이미 있는 매핑이면 그대로 둔다. false: 저장 오류. (_compSn: 홈택스 자료의 사업자번호; 매핑은
        /// 상호로 한다.)
        /// </summary>
        public static bool InsertHotaxCustMapping(int _ccode, string _compName, string _compSn)
        {
            return GVar.Db.ExecuteNonQuery("INSERT IGNORE INTO customers_h_sync (ccode, custname) VALUES (@ccode, @name)",
                new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@ccode", _ccode), GVar.Db.CreateDbParameter("@name", _compName) }) >= 0;
        }

        /// <summary>
        /// 홈택스 자료의 품목명(_pname)을 상품(_pcode)에 매핑해 둔다 (product_h_sync). false: 저장 오류.
        /// </summary>
        public static bool InsertHotaxProdMapping(int _pcode, string _pname)
        {
            return GVar.Db.ExecuteNonQuery("INSERT IGNORE INTO product_h_sync (pcode, pname) VALUES (@pcode, @name)",
                new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@pcode", _pcode), GVar.Db.CreateDbParameter("@name", _pname) }) >= 0;
        }
    }
}
