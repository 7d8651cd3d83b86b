using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using HomeTax;
using J3Main.BaseClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// The calls to the tax office (국세청): the business-status check of a business number (휴폐업 조회) against its
    /// public status service, and the HomeTax collection of e-(tax) invoices into the *_h_tax tables. The HomeTax portal
    /// itself, behind its sign-in, is the stand-in HomeTax.HomeTaxPortal (stubs/HomeTax): there the collection stops
    /// with its message.
    /// </summary>
    public static class GetCrnRequest
    {
        /// <summary>raised by the callers before each status check, lowered when the user goes on without it</summary>
        public static bool m_bCheckCrnYn = false;

        /// <summary>국세청 사업자등록정보 상태조회 서비스 (공공데이터포털); Properties.Settings.NtsBizStatusUrl, when set, points it elsewhere</summary>
        private const string NTS_STATUS_URL = "https://api.odcloud.kr/api/nts-businessman/v1/status";
        /// <summary>the service key (인증키) the program is issued: not in the sources</summary>
        private const string NTS_SERVICE_KEY = "YOUR_SERVICE_KEY";

        /// <summary>the result when no answer came (not reached, or no status in it): the callers take "400" for the service's fault and let the user go on</summary>
        private const string NO_ANSWER = "400: 국세청 사업자 상태조회 서비스의 응답을 받지 못했습니다.";

        /// <summary>
        /// 사업자번호(_compSn, dashes allowed)의 휴폐업 상태 조회. true: 계속사업자 (_result: 상태 (과세유형));
        /// false: 휴/폐업 or 미등록 (_result: 상태 (과세유형, 폐업일자) or the service's reason), or the service failed
        /// (_result: NO_ANSWER, with the HTTP status and answer of a refused request, e.g. "(401 ...)").
        /// </summary>
        public static bool CheckCrnYn_API(string _compSn, out string _result)
        {
            string url = Properties.Settings.Default.NtsBizStatusUrl;
            url = (string.IsNullOrEmpty(url) ? NTS_STATUS_URL : url) + "?serviceKey=" + Uri.EscapeDataString(NTS_SERVICE_KEY);
            byte[] body = Encoding.UTF8.GetBytes(new JObject { ["b_no"] = new JArray(_compSn.Replace("-", "").Trim()) }.ToString(Newtonsoft.Json.Formatting.None));

            JToken biz;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Accept = "application/json";
                req.Timeout = 10000;
                using (Stream s = req.GetRequestStream())
                    s.Write(body, 0, body.Length);
                using (WebResponse res = req.GetResponse())
                using (StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8))
                    biz = JObject.Parse(sr.ReadToEnd())["data"]?.First;
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                HttpWebResponse res = (HttpWebResponse)ex.Response;
                using (StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8))
                    _result = NO_ANSWER + " (" + (int)res.StatusCode + " " + sr.ReadToEnd() + ")";   // the callers read "400" as the service's fault
                return false;
            }
            catch (Exception ex) when (ex is WebException || ex is IOException || ex is JsonException || ex is UriFormatException)
            {
                _result = NO_ANSWER;
                return false;
            }
            if (biz == null)
            {
                _result = NO_ANSWER;
                return false;
            }

            // b_stt_cd 01 계속사업자, 02 휴업자, 03 폐업자; a number the office doesn't know has no status and says so in tax_type
            string status = (string)biz["b_stt"], taxType = (string)biz["tax_type"], endDate = (string)biz["end_dt"];
            if (string.IsNullOrEmpty(status))
                _result = taxType;
            else
                _result = status + " (" + taxType + (string.IsNullOrEmpty(endDate) ? "" : ", 폐업일자 " + endDate) + ")";
            return (string)biz["b_stt_cd"] == "01";
        }

        /// <summary>홈택스 로그인 세션 확인. false: no session (_msg: why)</summary>
        public static bool HomeTaxSessionCheck(out string _msg)
        {
            return HomeTaxPortal.SessionCheck(out _msg);
        }

        static string BizType(BizMode _bizMode) => _bizMode == BizMode.SALE ? "01" : "02";   // 01 매출 02 매입

        /// <summary>기간(_from ~ _to, 작성일자)의 매출/매입 전자(세금)계산서 목록 수집: null when nothing was collected (_msg: why)</summary>
        public static DataTable EtaxCollect(BizMode _bizMode, DateTime _from, DateTime _to, out string _msg)
        {
            return HomeTaxPortal.CollectList(BizType(_bizMode), _from, _to, out _msg);
        }

        /// <summary>the columns of sale_h_tax_m / buy_h_tax_m that a collected list row fills</summary>
        static readonly string[] MASTER_COLUMNS =
        {
            "h_appv_no", "h_tax_type", "h_writedate", "h_issuedate", "h_transdate",
            "h_comp_name", "h_ceo_name", "h_comp_sn", "h_sub_comp_sn", "h_addr", "h_email", "h_biz_status", "h_biz_item",
            "h_comp_name_add", "h_ceo_name_add", "h_comp_sn_add", "h_sub_comp_sn_add", "h_addr_add", "h_email_add", "h_biz_status_add", "h_biz_item_add",
            "h_clsnm", "h_kndnm", "h_kind", "h_appv_no_t", "h_isntype", "h_recved_yn", "h_pname",
            "h_sup_amt", "h_vat", "h_tot_amt", "h_remarks", "h_changereason"
        };

        /// <summary>
        /// 수집한 목록(_dtList, EtaxCollect's rows)을 sale_h_tax_m / buy_h_tax_m에 저장한다. 이미 있는 승인번호는 그대로 둔다
        /// (연동·경비·회계 처리가 걸려 있을 수 있다). 돌려주는 값: 새로 저장한 건수, -1: 저장 오류 (모두 취소).
        /// </summary>
        public static int InsertHomeTax_M(DataTable _dtList, BizMode _bizMode)
        {
            string table = _bizMode == BizMode.SALE ? "sale_h_tax_m" : "buy_h_tax_m";
            int saved = 0;
            DbTransaction trans = GVar.Db.BeginTransaction();
            foreach (DataRow row in _dtList.Rows)
            {
                DbParameter appvNo = GVar.Db.CreateDbParameter("@h_appv_no", row["h_appv_no"].ToString());
                if (Convert.ToInt64(GVar.Db.ExecuteScalarObject("SELECT COUNT(*) FROM " + table + " WHERE h_appv_no = @h_appv_no", new[] { appvNo })) > 0)
                    continue;

                StringBuilder fields = new StringBuilder(), values = new StringBuilder();
                var prms = new System.Collections.Generic.List<DbParameter>();
                foreach (string col in MASTER_COLUMNS)
                {
                    if (!_dtList.Columns.Contains(col)) continue;
                    fields.Append(col).Append(", ");
                    values.Append('@').Append(col).Append(", ");
                    prms.Add(GVar.Db.CreateDbParameter("@" + col, row[col]));
                }
                prms.Add(GVar.Db.CreateDbParameter("@data_creator", GVar.LoginUser.UserCode));
                string sql = "INSERT INTO " + table + " (" + fields + "data_created, data_creator) VALUES (" + values + "NOW(), @data_creator)";
                if (GVar.Db.ExecuteNonQuery(sql, prms.ToArray()) < 0)
                {
                    trans.Rollback();
                    return -1;
                }
                saved++;
            }
            trans.Commit();
            return saved;
        }

        /// <summary>승인번호(_dtRow: appvno, taxtype, biztype)의 전자(세금)계산서 상세 수집: the path of the collected XML file, "" when nothing was collected (_msg: why)</summary>
        public static string EtaxCollectDet(DataRow _dtRow, out string _msg)
        {
            string path = Path.Combine(Path.GetTempPath(), "HomeTax_" + _dtRow["appvno"] + ".xml");
            if (!HomeTaxPortal.CollectDetail(_dtRow["appvno"].ToString(), _dtRow["taxtype"].ToString(), _dtRow["biztype"].ToString(), path, out _msg))
                return string.Empty;
            return path;
        }

        /// <summary>the child element _name of _node (by local name), "" when missing</summary>
        static string Child(XmlNode _node, string _name)
        {
            foreach (XmlNode child in _node.ChildNodes)
                if (child.LocalName == _name) return child.InnerText.Trim();
            return string.Empty;
        }

        static double Number(string _text)
        {
            double value;
            return double.TryParse(_text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>
        /// the lines of a collected file (EtaxCollectDet's result): the e-(tax) invoice XML of the tax office's standard, one row per
        /// TaxInvoiceTradeLineItem with the columns of sale_h_tax_d / buy_h_tax_d (seq, dealdate, pname, qty, price, sup_amt, vat, remarks)
        /// </summary>
        public static DataTable EtaxCollectDetParsing(string _path)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("seq", typeof(int));
            dt.Columns.Add("dealdate", typeof(DateTime));
            dt.Columns.Add("pname", typeof(string));
            dt.Columns.Add("qty", typeof(double));
            dt.Columns.Add("price", typeof(double));
            dt.Columns.Add("sup_amt", typeof(double));
            dt.Columns.Add("vat", typeof(double));
            dt.Columns.Add("remarks", typeof(string));

            XmlDocument doc = new XmlDocument();
            doc.Load(_path);
            foreach (XmlNode item in doc.SelectNodes("//*[local-name()='TaxInvoiceTradeLineItem']"))
            {
                DataRow row = dt.NewRow();
                int seq;
                row["seq"] = int.TryParse(Child(item, "SequenceNumeric"), out seq) ? seq : dt.Rows.Count + 1;
                DateTime dealDate;
                if (DateTime.TryParseExact(Child(item, "PurchaseExpiry"), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dealDate))
                    row["dealdate"] = dealDate;
                row["pname"] = Child(item, "NameText");
                row["qty"] = Number(Child(item, "ChargeableUnitQuantity"));
                XmlNode price = item.SelectSingleNode("*[local-name()='UnitPrice']");
                row["price"] = price == null ? 0 : Number(Child(price, "UnitAmount"));
                row["sup_amt"] = Number(Child(item, "InvoiceAmount"));
                XmlNode tax = item.SelectSingleNode("*[local-name()='TotalTax']");
                row["vat"] = tax == null ? 0 : Number(Child(tax, "CalculatedAmount"));
                row["remarks"] = Child(item, "DescriptionText");
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// 승인번호(_appvNo)의 상세 줄(_dtDetail, EtaxCollectDetParsing's rows)을 sale_h_tax_d / buy_h_tax_d에 저장한다: 그 승인번호의
        /// 이전 줄은 지우고 새로 넣는다. 오류가 나면 모두 취소된다.
        /// </summary>
        public static void InsertHomeTax_D(DataTable _dtDetail, BizMode _bizMode, string _appvNo)
        {
            string table = _bizMode == BizMode.SALE ? "sale_h_tax_d" : "buy_h_tax_d";
            DbTransaction trans = GVar.Db.BeginTransaction();
            if (GVar.Db.ExecuteNonQuery("DELETE FROM " + table + " WHERE h_appv_no = @h_appv_no", new[] { GVar.Db.CreateDbParameter("@h_appv_no", _appvNo) }) < 0)
            {
                trans.Rollback();
                return;
            }
            foreach (DataRow row in _dtDetail.Rows)
            {
                string sql = "INSERT INTO " + table + " (h_appv_no, seq, dealdate, pname, qty, price, sup_amt, vat, remarks, data_created, data_creator)";
                sql += " VALUES (@h_appv_no, @seq, @dealdate, @pname, @qty, @price, @sup_amt, @vat, @remarks, NOW(), @data_creator)";
                DbParameter[] prms =
                {
                    GVar.Db.CreateDbParameter("@h_appv_no", _appvNo), GVar.Db.CreateDbParameter("@seq", row["seq"]),
                    GVar.Db.CreateDbParameter("@dealdate", row["dealdate"]), GVar.Db.CreateDbParameter("@pname", row["pname"]),
                    GVar.Db.CreateDbParameter("@qty", row["qty"]), GVar.Db.CreateDbParameter("@price", row["price"]),
                    GVar.Db.CreateDbParameter("@sup_amt", row["sup_amt"]), GVar.Db.CreateDbParameter("@vat", row["vat"]),
                    GVar.Db.CreateDbParameter("@remarks", row["remarks"]), GVar.Db.CreateDbParameter("@data_creator", GVar.LoginUser.UserCode)
                };
                if (GVar.Db.ExecuteNonQuery(sql, prms) < 0)
                {
                    trans.Rollback();
                    return;
                }
            }
            trans.Commit();
        }

        /// <summary>deletes the local file of a collection</summary>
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
