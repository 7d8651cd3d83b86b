/*
 * Wraps a parcel courier's web API for this app and turns its JSON replies into DataTables with
 * fixed column sets. GetHanjinKeySetting must run first. It loads one office's credentials from
 * the database into the static properties, and every request builder reads them from there. Each
 * API method serializes a JSON body and sends it in one of two ways: through CallViaProxy as a
 * form post to the relay at PROXY_URL, or straight to the API with an HMAC Authorization header
 * from GenerateHmacSignature. The result is parsed into a table from GetHanjinEmptyTable.
 * Hanjin_DeliveryTrans_Ord_Total groups order lines into the row shape InsertOrder reads,
 * GenerateWaybillNumber issues numbers from a range stored in the database, and the print methods
 * draw label pages with barcodes and masked receiver data.
 */
using DevExpress.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Input;
using static J3Main.MainWindow;

namespace J3Main.BaseClasses
{
  /// <summary>
  /// Everything is static, so the loaded credentials, the relay HttpClient and the TLS setting
  /// changed by the print and waybill calls are shared by every caller in the process. Loading
  /// another office's keys replaces them for all later requests.
  /// </summary>
  static public class ModHanjinDelivery
  {
    /// <summary>
    /// A non-empty value sends every API method through CallViaProxy instead of its direct branch.
    /// It is declared above s_proxyHttpClient, and static initializers run in textual order, so the
    /// URL is already set when CreateProxyHttpClient_hj reads it.
    /// </summary>
    private static string PROXY_URL = "https://image2.example/image/HanjinUrl/hanjin_proxy.php";

    /// <summary>
    /// 한진택배 프록시 경유 API 호출용 HttpClient (PHP 중계 서버)
    /// </summary>
    private static readonly HttpClient s_proxyHttpClient = CreateProxyHttpClient_hj();
    /// <summary>
    /// Builds the single HttpClient used for relay calls. It first raises the ServicePoint
    /// connection limit for the relay host to 32 so parallel relay posts are not queued behind the
    /// default per-host limit. Any exception from that tuning is swallowed, and the client is still
    /// created with the default limit.
    /// </summary>
    private static HttpClient CreateProxyHttpClient_hj()
    {
      try
      {
        var u = new Uri(PROXY_URL);
        var sp = ServicePointManager.FindServicePoint(u);
        sp.ConnectionLimit = 32;
      }
      catch (Exception) { /* 무시 - ServicePointManager 설정 실패 시 기본값 사용 */ }
      // A relay call that runs past 30 seconds fails inside PostAsync. CallViaProxy blocks on
      // .Result, so the failure arrives as an AggregateException, which the public methods'
      // general catch blocks turn into a message or errMsg.
      return new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    }

    /// <summary>
    /// ApiKey, ClientId, ContractNo and SecretKey are filled only by GetHanjinKeySetting and stay
    /// null until it succeeds. With a null value, Uri.EscapeDataString in CallViaProxy throws
    /// ArgumentNullException, which each caller reports as an ordinary request error.
    /// </summary>
    public static string ApiKey { get; set; }
    public static string ClientId { get; set; }
    public static string ContractNo { get; set; }
    public static string SecretKey { get; set; }
    public static string ApiEnvironment { get; set; } = "REAL"; // "TEST" or "REAL"

    /// <summary>
    /// 서비스별 API Base URL 반환 (Hanjin OpenAPI v1.1)
    /// </summary>
    private static string GetApiBaseUrl(string serviceType)
    {
      // A config value of "0", or no value at all because the default is "0", selects the staging
      // hosts. Any other value selects production. CallViaProxy and GenerateHmacSignature read the
      // same key with the same rule, so one setting switches all three.
      bool bTest = GVar.ConfigDB.GetValue("한진택배연동서버", "0") == "0";

      // "order" and "contract" resolve to the same pair of hosts, and "waybill" and "waybill-sc"
      // to another pair. Only the host part differs; each caller appends its own path.
      switch (serviceType)
      {
        case "order": // 배송정보 API (인증출력 포함)
          return bTest ? "https://api-stg.hanjin.com/parcel-delivery/v1" : "https://api.hanjin.com/parcel-delivery/v1";
        case "waybill": // 운송장번호 API
          return bTest ? "https://ebbapd.hjt.co.kr" : "https://ebbapp.hjt.co.kr";
        case "waybill-sc":
          return bTest ? "https://ebbapd.hjt.co.kr" : "https://ebbapp.hjt.co.kr";
        case "contract": // 계약정보 API
          return bTest ? "https://api-stg.hanjin.com/parcel-delivery/v1" : "https://api.hanjin.com/parcel-delivery/v1";
        default:
          // An unknown service name throws. Every caller builds its URL inside a try, so the error
          // becomes that method's failure message.
          throw new ArgumentException("알 수 없는 서비스 타입");
      }
    }

    /// <summary>
    /// Reads the credential row for the login office (officeCode -1) or for the given office and
    /// copies it into the static properties. It returns true only when client_id, api_key and
    /// secret_key are all non-empty; contract_no may be blank. dtTable comes back holding the row
    /// on success and cleared when a field is blank, and it may still be null if the query threw.
    /// </summary>
    public static bool GetHanjinKeySetting(out DataTable dtTable, bool showMsg = false, int officeCode = -1)
    {
      dtTable = null;
      bool bSuccess = false;

      int _iArea = 0;
      bool _bNotEmpty = false;
      try
      {
        string _strQuery = "SELECT ocode, client_id, api_key, secret_key, contract_no FROM hanjin_invoice_key WHERE ";
        if (officeCode == -1)
          _strQuery += "ocode = " + GVar.LoginUser.OfficeCode.ToString(); // 로그인한 오더자 기준
        else
          _strQuery += "ocode = " + officeCode.ToString(); // 전달받은 오더자 번호 기준
        // The office code is an int, so the WHERE clause is always a plain number, e.g. "ocode =
        // 12".
        dtTable = GVar.Db.GetDataTable(_strQuery);
        if (dtTable != null && dtTable.Rows.Count > 0)
        {
          // Only the first row is used. Any further rows for the same office are ignored.
          DataRow _rowData = dtTable.Rows[0];
          // The properties are overwritten before validation. After a failed check they hold this
          // office's incomplete values, not the previously loaded ones.
          ClientId = _rowData["client_id"].ToString();
          ApiKey = _rowData["api_key"].ToString();
          ContractNo = _rowData["contract_no"].ToString();
          SecretKey = _rowData["secret_key"].ToString();

          // The three checks run in order, so _iArea ends up at the last blank field. With
          // ClientId and SecretKey both blank it is 3, and the shown message names the Secret Key.
          if (string.IsNullOrEmpty(ClientId))
          {
            _iArea = 1;
            _bNotEmpty = true;
            // Clearing the rows means a caller that inspects dtTable instead of the return value
            // still sees no usable credentials.
            dtTable.Clear();
          }
          if (string.IsNullOrEmpty(ApiKey))
          {
            _iArea = 2;
            _bNotEmpty = true;
            dtTable.Clear();
          }
          if (string.IsNullOrEmpty(SecretKey))
          {
            _iArea = 3;
            _bNotEmpty = true;
            dtTable.Clear();
          }

          bSuccess = !_bNotEmpty;
        }
        else
        {
          // No row, or a null table, uses area 0, the "not registered for this office" message.
          _iArea = 0;
          _bNotEmpty = true;
        }
      }
      catch (Exception )
      {
        // A query exception is reported the same way as a missing row.
        _iArea = 0;
        _bNotEmpty = true;
      }

      // Messages appear only when showMsg is true. Silent callers must rely on the bool.
      if (showMsg && _bNotEmpty)
      {
        switch (_iArea)
        {
          case 0:
            MessageBox.Show("로그인한 사업장으로 한진택배 연동정보가 등록되지 않았습니다.", "확인");
            break;
          case 1:
            MessageBox.Show("한진택배 연동정보 중 Client ID가 공백입니다.", "확인");
            break;
          case 2:
            MessageBox.Show("한진택배 연동정보 중 API Key가 공백입니다.", "확인");
            break;
          case 3:
            MessageBox.Show("한진택배 연동정보 중 Secret Key가 공백입니다.", "확인");
            break;
        }
        // Redundant with the assignment above whenever _bNotEmpty is set, but it keeps the result
        // false even on the exception path, where bSuccess was never assigned.
        bSuccess = false;
      }
      return bSuccess;
    }

    /// <summary>
    /// Produces the Authorization header value. In staging mode it first asks the remote generator
    /// (GenerateHmacSignatureTest) and returns that result when the call succeeds. If it fails, or
    /// in production, it computes the value locally from the current time, the HTTP method, the
    /// path or query and the secret key.
    /// </summary>
    private static string GenerateHmacSignature(string method, string pathOrQuery)
    {
      DateTime now;
      string nowstr;
      string data;
      string server = GVar.ConfigDB.GetValue("한진택배연동서버", "0");
      if (server == "0")
      {
        string signature;
        string errMsg;
        if (GenerateHmacSignatureTest(out signature, out  errMsg))
        {
          return signature;
        }
      }

      // The timestamp uses local clock time, and it is used both in the signed data and in the
      // header, so the two always match.
      now = DateTime.Now; // yyyyMMddHHmmss
      nowstr = now.ToString("yyyyMMddHHmmss");
      // method, path_or_query는 HTTP 메서드, path_or_query는 포털 메뉴 9-1의 [샘플 코드]-[파라미터 캡쳐]-Request URL을 입력합니다.
      // method, path_or_query는 쿼리 파라미터를 제외하고 입력합니다.
      data = nowstr + method + pathOrQuery + SecretKey;

      // The key is the UTF-8 bytes of SecretKey. The signed data is timestamp + method +
      // pathOrQuery + SecretKey, e.g. a 14-digit timestamp followed by "GET", then "cntractNo=C1",
      // then the secret for CheckContract.
      using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(SecretKey)))
      {
        // BitConverter gives "AB-CD-..." for the 32-byte SHA-256 hash. Removing the dashes and
        // upper-casing leaves 64 hex characters.
        var hash = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace("-", "").ToUpper();
        // The header is three space-separated key=value pairs, and the timestamp in it is the same
        // one that was signed.
        return $"client_id={ClientId} timestamp={nowstr} signature={hash}";
      }
    }

    /// <summary>
    /// 한진 API를 PHP 프록시 경유로 호출
    /// </summary>
    private static string CallViaProxy(string action, string bodyJson = null, Dictionary<string, string> extraParams = null)
    {
      // Tells the relay which environment to use, derived from the same config switch as
      // GetApiBaseUrl: "0" or missing gives "TEST", anything else "REAL".
      string env = (GVar.ConfigDB.GetValue("한진택배연동서버", "0") == "0") ? "TEST" : "REAL";
      var sb = new StringBuilder();
      // Each value goes through Uri.EscapeDataString, so '&', '=' and spaces inside the JSON body
      // or credentials cannot split the form into extra fields.
      sb.Append("action=" + Uri.EscapeDataString(action));
      sb.Append("&api_key=" + Uri.EscapeDataString(ApiKey));
      sb.Append("&client_id=" + Uri.EscapeDataString(ClientId));
      // The relay receives every credential it needs, because requests sent this way carry no
      // Authorization header built here.
      sb.Append("&secret_key=" + Uri.EscapeDataString(SecretKey));
      sb.Append("&env=" + Uri.EscapeDataString(env));

      // Omitted entirely when null. CheckContract passes no body and sends its inputs through
      // extraParams instead.
      if (bodyJson != null)
        sb.Append("&body=" + Uri.EscapeDataString(bodyJson));

      // 추가 파라미터 (운송장번호, 계약번호 등)
      if (extraParams != null)
      {
        // Extra pairs are appended in dictionary enumeration order. A key that matches an earlier
        // field adds a second occurrence instead of replacing it.
        foreach (var kv in extraParams)
          sb.Append("&" + Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
      }

      // The whole payload is one form-urlencoded UTF-8 body posted to PROXY_URL.
      var content = new StringContent(sb.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded");

      // Blocks the calling thread until the relay answers or the 30-second timeout hits. PostAsync
      // does not throw on an HTTP error status, so an error page's body is returned as-is, and the
      // caller's JObject.Parse throws on it if it is not JSON.
      var response = s_proxyHttpClient.PostAsync(PROXY_URL, content).Result;
      return response.Content.ReadAsStringAsync().Result;
    }

    // 1. 운송장 출력 API (단건)
    /// <summary>
    /// 한진 운송장 출력 API (단건)
    /// ※ 한진 API 요청 시 Authorization과 x-api-key Header를 함께 발송해야함
    /// </summary>
    /// <returns>DataTable (Result_Code, Result_Message, Wbl_num(운송장번호), Hub_cod, Tml_cod, Tml_nam, Dom_mid(간선코드), Cen_cod, Cen_nam, S_tml_cod, S_tml_nam, prt_add, payTypCd, rcvrAskCntent(도착보장배송메시지), Dom_rgn(구분지역 기본 입력 : 1 ), es_cod, grp_rnk, es_nam)</returns>
    public static DataTable PrintWaybillSingle(string csrNum, string address, string sndZip, string rcvZip, string msgKey)
    {
      // Starts from the single-waybill schema, whose column names must match the JSON keys read
      // below.
      DataTable _dtTable = GetHanjinEmptyTable("WaybillSingle").Copy();
      JObject _json = null;

      // The SecurityProtocol assignment inside this try is a process-wide static. It applies to
      // the shared relay client and to every other HTTPS connection the app opens afterwards, not
      // just this request.
      try
      {
        // 보안 프로토콜 설정 (.NET Framework 지원)
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 |    // SSL 3.0
                                               SecurityProtocolType.Tls |     // TLS 1.0
                                               (SecurityProtocolType)0x300 |  // TLS 1.1
                                               (SecurityProtocolType)0xC00 |  // TLS 1.2
                                               (SecurityProtocolType)0x3000;  // TLS 1.3

        // 주소가 매칭이 되지않을 경우 Hanjin 서버에서 응답-값이 없습니다.
        // Body(JSON)
        var bodymodel = new
        {
          cust_edi_cd = ClientId, // 고객사 EDI 코드
          cntractNo = ContractNo,
          address = address, // 주소 : 받는 분 주소쓰기 에러인 경우 사용자 화면에서 수정
          sndrZip = sndZip, // 송하인 우편번호
          rcvrZip = rcvZip, // 받는 분 우편번호
          MsgKey = msgKey // 구분 기본값
        };

        // The anonymous object's property names become the JSON keys exactly as written, so
        // renaming one (for example cntractNo) changes the field the API receives.
        string jsonText = JsonConvert.SerializeObject(bodymodel);
        // The StringContent is used only by the direct branch. The relay branch sends jsonText as
        // a form field.
        var content = new StringContent(jsonText, Encoding.UTF8, "application/json");

        // 프록시 경유 호출
        if (!string.IsNullOrEmpty(PROXY_URL))
        {
          // "print_wbl_single" selects the relay operation. The relay's reply is expected to be
          // the API's JSON object.
          string respProxy = CallViaProxy("print_wbl_single", jsonText);
          // JObject.Parse throws on an empty reply, an array or HTML. The catch below then shows
          // the error and returns null.
          _json = JObject.Parse(respProxy);
        }
        else // 기존 직접 호출 방식
        {
          // The direct path builds a fresh HttpClient with the x-api-key header and the signed
          // Authorization header for this one request.
          using (var client = new HttpClient())
          {
            // Header
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("x-api-key", ApiKey);
            // Authorization
            string curlAuth = GenerateHmacSignature("POST", "");
            // Added without header validation so the custom "client_id=... timestamp=...
            // signature=..." text goes out exactly as built.
            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", curlAuth);

            // URL
            string url = $"{GetApiBaseUrl("waybill")}/v1/wbl/{ClientId}/print-wbl";
            // Blocks on .Result like the relay path, and the status code is not checked before
            // parsing.
            HttpResponseMessage response = client.PostAsync(url, content).Result;
            string json = response.Content.ReadAsStringAsync().Result;
            _json = JObject.Parse(json);
          }
        }

        if (_json == null) return null;
        // Exactly one row is produced. A key absent from the reply yields a null value for that
        // column rather than an error.
        DataRow _dr = _dtTable.NewRow();
        _dr["result_code"] = _json["result_code"]?.ToString();
        _dr["result_message"] = _json["result_message"]?.ToString();
        _dr["wbl_num"] = _json["wbl_num"]?.ToString();
        _dr["hub_cod"] = _json["hub_cod"]?.ToString();
        _dr["tml_cod"] = _json["tml_cod"]?.ToString();
        _dr["tml_nam"] = _json["tml_nam"]?.ToString();
        _dr["dom_mid"] = _json["dom_mid"]?.ToString();
        _dr["cen_cod"] = _json["cen_cod"]?.ToString();
        _dr["cen_nam"] = _json["cen_nam"]?.ToString();
        _dr["s_tml_cod"] = _json["s_tml_cod"]?.ToString();
        _dr["s_tml_nam"] = _json["s_tml_nam"]?.ToString();
        _dr["prt_add"] = _json["prt_add"]?.ToString();
        _dr["payTypCd"] = _json["payTypCd"]?.ToString();
        _dr["rcvrAskCntent"] = _json["rcvrAskCntent"]?.ToString();
        _dr["dom_rgn"] = _json["dom_rgn"]?.ToString();
        _dr["es_cod"] = _json["es_cod"]?.ToString();
        _dr["grp_rnk"] = _json["grp_rnk"]?.ToString();
        _dr["es_nam"] = _json["es_nam"]?.ToString();
        // The row is added only after every column has been assigned, so a failure midway leaves
        // the table empty and the method returns null from the catch.
        _dtTable.Rows.Add(_dr);
      }
      catch (Exception ex)
      {
        // Callers get null on any transport, parse or column failure. A table whose result_code is
        // not a success code is still returned normally.
        MessageBox.Show("한진 운송장 단건 출력 오류: " + ex.Message, "확인");
        return null;
      }
      return _dtTable;
    }

    // 2. 운송장 출력 API (복수건)
    /// <summary>
    /// 한진 운송장 출력 API (복수건)
    /// ※ 한진 API 요청 시 Authorization과 x-api-key Header를 함께 발송해야함
    /// MsgKey는 입력한 Order에 따라 출력되므로 반드시 XML의 Order 순서와 실제 처리순서 동일 해야 함
    /// </summary>
    /// <returns>DataTable (msg_key, result_code, result_message, wbl_num(운송장번호), hub_cod, tml_cod, tml_nam, dom_mid(간선코드), cen_cod, cen_nam, s_tml_cod, s_tml_nam, prt_add, payTypCd, rcvrAskCntent(도착보장배송메시지), dom_rgn(구분지역 기본 입력 : 1 ), es_cod, grp_rnk, es_nam)</returns>
    public static DataTable PrintWaybillMulti(JArray addressList)
    {
      // Uses the multi schema, which adds msg_key in front of the same columns as the single
      // schema.
      DataTable _dtTable = GetHanjinEmptyTable("WaybillMulti").Copy();
      JObject _json = null;
      try
      {
        // 보안 프로토콜 설정 (.NET Framework 지원)
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 |    // SSL 3.0
                                               SecurityProtocolType.Tls |     // TLS 1.0
                                               (SecurityProtocolType)0x300 |  // TLS 1.1
                                               (SecurityProtocolType)0xC00 |  // TLS 1.2
                                               (SecurityProtocolType)0x3000;  // TLS 1.3

        // The caller's addressList is placed as-is under address_list, so each element's fields,
        // including the msg_key echoed back later, come from the caller.
        var body = new JObject
        {
          ["client_id"] = ClientId,
          ["address_list"] = addressList
        };

        string jsonText = JsonConvert.SerializeObject(body);
        var content = new StringContent(jsonText, Encoding.UTF8, "application/json");

        // 프록시 경유 호출
        if (!string.IsNullOrEmpty(PROXY_URL))
        {
          // "print_wbl_multi" selects the multi-waybill operation on the relay.
          string respProxy = CallViaProxy("print_wbl_multi", jsonText);
          _json = JObject.Parse(respProxy);
        }
        else // 기존 직접 호출 방식
        {
          using (var client = new HttpClient())
          {
            // Header
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("x-api-key", ApiKey);
            // Authorization
            string path_or_query = "/v1/wbl/" + ClientId + "/print-wbls";
            string curlAuth = GenerateHmacSignature("POST", "");
            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", curlAuth);

            // The direct URL is the waybill host plus /v1/wbl/{ClientId}/print-wbls.
            var url = $"{GetApiBaseUrl("waybill")}" + path_or_query;
            HttpResponseMessage response = client.PostAsync(url, content).Result;
            string json = response.Content.ReadAsStringAsync().Result;
            _json = JObject.Parse(json);
          }
        }

        if (_json == null) return null;

        // Each element of the reply's address_list becomes one row, in reply order. If the array
        // is missing, an empty table is returned, not null.
        var waybills = _json["address_list"] as JArray;
        if (waybills != null)
        {
          // Each element is cast to JObject. A non-object element throws InvalidCastException,
          // which is caught below and discards the rows built so far.
          foreach (JObject waybill in waybills)
          {
            DataRow _dr = _dtTable.NewRow();
            // msg_key is how callers match each result row to the entry they sent, since the row
            // order follows the reply.
            _dr["msg_key"] = waybill["msg_key"]?.ToString();
            _dr["result_code"] = waybill["result_code"]?.ToString();
            _dr["result_message"] = waybill["result_message"]?.ToString();
            _dr["wbl_num"] = waybill["wbl_num"]?.ToString();
            _dr["hub_cod"] = waybill["hub_cod"]?.ToString();
            _dr["tml_cod"] = waybill["tml_cod"]?.ToString();
            _dr["tml_nam"] = waybill["tml_nam"]?.ToString();
            _dr["dom_mid"] = waybill["dom_mid"]?.ToString();
            _dr["cen_cod"] = waybill["cen_cod"]?.ToString();
            _dr["cen_nam"] = waybill["cen_nam"]?.ToString();
            _dr["s_tml_cod"] = waybill["s_tml_cod"]?.ToString();
            _dr["s_tml_nam"] = waybill["s_tml_nam"]?.ToString();
            _dr["prt_add"] = waybill["prt_add"]?.ToString();
            _dr["payTypCd"] = waybill["payTypCd"]?.ToString();
            _dr["rcvrAskCntent"] = waybill["rcvrAskCntent"]?.ToString();
            _dr["dom_rgn"] = waybill["dom_rgn"]?.ToString();
            _dr["es_cod"] = waybill["es_cod"]?.ToString();
            _dr["grp_rnk"] = waybill["grp_rnk"]?.ToString();
            _dr["es_nam"] = waybill["es_nam"]?.ToString();
            _dtTable.Rows.Add(_dr);
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("한진 운송장 복수건 출력 오류: " + ex.Message, "확인");
        return null;
      }
      return _dtTable;
    }
    // 3. 계약번호 검증 (CheckConnection)
    /// <summary>
    /// 한진택배 계약번호 검증
    /// ※ 한진 API 요청 시 Authorization과 x-api-key Header를 함께 발송해야함
    /// </summary>
    /// <returns>DataTable (resultCode, resultMessage)</returns>
    public static DataTable CheckContract(string contractNo, string bizNo = "")
    {
      // The result is a one-row table with resultCode and resultMessage.
      DataTable _dtTable = GetHanjinEmptyTable("ContractCheck").Copy();
      JObject _json = null;

      try
      {
        // UTF-8 인코딩(송신측에서는 UTF8의 값을 그대로 전달하여 사용합니다.)
        // https://api.hanjin.com/parcel-delivery/v1/customer/customer-check?cntractNo={계약번호}&custBizNo={사업자번호}
        string queryString = "cntractNo=" + contractNo;
        // custBizNo is appended only when a business number was given, e.g. ("C1", "") gives
        // "cntractNo=C1" and ("C1", "123") gives "cntractNo=C1&custBizNo=123".
        if (string.IsNullOrEmpty(bizNo) == false)
          queryString += "&custBizNo=" + bizNo;

        // 프록시 경유 호출
        if (!string.IsNullOrEmpty(PROXY_URL))
        {
          // The relay gets contract_no and biz_no as separate form fields instead of the query
          // string. biz_no is sent even when empty.
          var extra = new Dictionary<string, string>();
          extra["contract_no"] = contractNo;
          extra["biz_no"] = bizNo;
          string respProxy = CallViaProxy("check_contract", null, extra);
          _json = JObject.Parse(respProxy);
        }
        else // 기존 직접 호출 방식
        {
          using (var client = new HttpClient())
          {
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("x-api-key", ApiKey);

            // Path + QueryString을 Signature 생성에 사용
            string curlAuth = GenerateHmacSignature("GET", queryString);
            // Here the signature is computed over the query string, and the same string is
            // appended to the GET URL below.
            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", curlAuth);

            var url = $"{GetApiBaseUrl("contract")}/customer/customer-check?{queryString}";
            HttpResponseMessage response = client.GetAsync(url).Result;
            string json = response.Content.ReadAsStringAsync().Result;
            _json = JObject.Parse(json);
          }
        }

        // Only resultCode and resultMessage are kept; any other reply fields are dropped.
        if (_json == null) return null;

        DataRow _dr = _dtTable.NewRow();
        _dr["resultCode"] = _json["resultCode"]?.ToString();
        _dr["resultMessage"] = _json["resultMessage"]?.ToString();

        _dtTable.Rows.Add(_dr);
      }
      catch (Exception ex)
      {
        // As with the print calls, failures show a message box and return null.
        MessageBox.Show("한진 계약번호 검증 오류: " + ex.Message, "확인");
        return null;
      }
      return _dtTable;
    }

    // 4. 주문등록 API (InsertOrder)
    /// <summary>
    /// 한진택배 주문 등록 (insert-order)
    /// ※ 한진 API 요청 시 Authorization과 x-api-key Header를 함께 발송해야함
    /// </summary>
    public static bool InsertOrder(DataRow orderRow, out string errMsg)
    {
      // Unlike the table-returning calls, order registration shows no UI. The outcome is the bool,
      // plus errMsg for the reason.
      bool isSuccess = false;
      errMsg = string.Empty;
      JObject _json = null;

      try
      {
        // custOrdNo	고객 주문번호	String	30		M	반품(ST,SR,PR), 예약발송 L2(ST,SR,PR) 운송장은 생략 가능
        // wblNo	운송장번호	String	12		MC	 (일반(ST,SR), 수집(PR) 필수)
        // cntractNo	계약번호	String	20		M	
        // svcCatCd	서비스 구분코드	String	2		M	참조코드 :: ST-일반(SL-산간 도서추가되나 응답값 ST로 처리), SR-반품, PR-수집, L2-예약발송
        // pickupAskDt	픽업 요청일	String	8		O	YYYYMMDD
        // sndrZip	보내는분 우편번호	String	16		O	
        // sndrBaseAddr	보내는분 주소	String	100		M	
        // sndrDtlAddr	보내는분 상세주소	String			O	
        // sndrNm	보내는분 이름	String	30		M	
        // sndrTelNo	보내는분 전화번호	String	20		M	'-' 제외 전송
        // rcvrZip	받는분 우편번호	String	16		O	
        // rcvrBaseAddr	받는분 주소	String	300		M	
        // rcvrDtlAddr	받는분 상세주소	String	150			
        // rcvrNm	받는분 이름	String	30		M	
        // rcvrTelNo	받는분 전화번호	String	20		M	'-' 제외 전송
        // comodityNm	화물명	comodityNm, String	20		O	
        // payTypCd	운송비지불구분(선불,착불,신용,발글/착지신용)	String	10		M	PP(선불 )/CC(착불 )/CD(발지신용)/CT(착지신용)
        // boxTypCd	박스타입 코드	String	2		O	22:특대/24:대/26:중/36:소
        var bodymodel = new
        {
          custEdiCd = ClientId, // 고객사 EDI 코드 : 필수
          svcCatCd = orderRow["svcCatCd"].ToString(), // 서비스구분(일반) : 필수
          custOrdNo = orderRow["orderNo"].ToString(), // 고객주문번호(오더번호) : 필수
          wblNo = orderRow["wblNo"].ToString(), // 송장번호 :필수
          cntractNo = ContractNo,

          pickupAskDt = orderRow["pickupAskDt"].ToString(), // 집화요청일 : 필수
          sndrZip = orderRow["sndrZip"].ToString(), // 보내는분 우편번호
          sndrBaseAddr = orderRow["sndrBaseAddr"].ToString(), // 보내는분 주소 : 필수
          sndrDtlAddr = orderRow["sndrDtlAddr"].ToString(), // 보내는분 상세주소 
          sndrNm = orderRow["sndrNm"].ToString(), // 보내는분 이름 : 필수
          sndrTelNo = orderRow["sndrTelNo"].ToString(), // 보내는분 전화번호(-제외) : 필수

          rcvrZip = orderRow["rcvrZip"].ToString(), // 받는분 우편번호 
          rcvrBaseAddr = orderRow["rcvrBaseAddr"].ToString(), // 받는분 주소 : 필수 
          rcvrDtlAddr = orderRow["rcvrDtlAddr"].ToString(), // 받는분 상세주소
          rcvrNm = orderRow["rcvrNm"].ToString(), // 받는분 이름 : 필수
          rcvrTelNo = orderRow["rcvrTelNo"].ToString(), // 받는분 전화번호 : 필수

          comodityNm = orderRow["comodityNm"].ToString(), // 화물명
          payTypCd = orderRow["invoiceno_payTypCd"].ToString(), // 운임결제방법 : 필수
          boxTypCd = orderRow["invoiceno_boxTypCd"].ToString() // 박스타입
        };

        // orderRow must contain every column read above. The names match
        // GetHanjinSendOrderEmptyTable, so rows from Hanjin_DeliveryTrans_Ord_Total fit: orderNo
        // becomes custOrdNo, and invoiceno_payTypCd and invoiceno_boxTypCd become payTypCd and
        // boxTypCd. A missing column throws ArgumentException, which ends up in errMsg. custEdiCd
        // and cntractNo come from the loaded static credentials, not from the row.
        string jsonText = JsonConvert.SerializeObject(bodymodel);
        var content = new StringContent(jsonText, Encoding.UTF8, "application/json");

        // 프록시 경유 호출
        if (!string.IsNullOrEmpty(PROXY_URL))
        {
          // "insert_order" selects the order-registration operation on the relay.
          string respProxy = CallViaProxy("insert_order", jsonText);
          _json = JObject.Parse(respProxy);
        }
        else // 기존 직접 호출 방식
        {
          using (var client = new HttpClient())
          {
            // Header
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("x-api-key", ApiKey);
            // Authorization
            string curlAuth = GenerateHmacSignature("POST", "");
            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", curlAuth);

            // URL
            string url = $"{GetApiBaseUrl("order")}/order/insert-order";
            HttpResponseMessage response = client.PostAsync(url, content).Result;
            string json = response.Content.ReadAsStringAsync().Result;
            _json = JObject.Parse(json);
          }
        }

        // Returns false with an empty errMsg if parsing produced nothing.
        if (_json == null) return false;

        string resultCode = _json["resultCode"]?.ToString();
        string resultMessage = _json["resultMessage"]?.ToString();
        // Only the exact string "OK" counts as success. Any other code copies resultMessage into
        // errMsg, which is null when the reply has no such field, so callers should test the
        // return value, not errMsg.
        if (resultCode == "OK")
          isSuccess = true;
        else
          errMsg = resultMessage;
      }
      catch (Exception ex)
      {
        // Transport, parse and missing-column failures all arrive here with a prefixed message,
        // and the method still returns normally.
        errMsg = "한진 주문 등록 오류: " + ex.Message;
        isSuccess = false;
      }
      return isSuccess;
    }

    // 5. 예약취소 API (CancelOrder)
    /// <summary>
    /// 한진택배 예약 취소 (cancel-order)
    /// ※ 한진 API 요청 시 Authorization과 x-api-key Header를 함께 발송해야함
    /// </summary>
    public static bool CancelOrder(string custOrdNo, out string errMsg)
    {
      // Cancellation is keyed by the client EDI code and the customer order number, the same value
      // InsertOrder sent as custOrdNo from the row's orderNo.
      bool isSuccess = false;
      errMsg = string.Empty;
      JObject _json = null;

      try
      {
        var body = new
        {
          custEdiCd = ClientId, // 고객사 EDI 코드
          custOrdNo = custOrdNo // 고객사 주문번호
        };

        // The body carries just the two keys, custEdiCd and custOrdNo.
        string jsonText = JsonConvert.SerializeObject(body);
        var content = new StringContent(jsonText, Encoding.UTF8, "application/json");

        // 프록시 경유 호출
        if (!string.IsNullOrEmpty(PROXY_URL))
        {
          string respProxy = CallViaProxy("cancel_order", jsonText);
          _json = JObject.Parse(respProxy);
        }
        else // 기존 직접 호출 방식
        {
          using (var client = new HttpClient())
          {
            // Header
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("x-api-key", ApiKey);
            // Authorization
            string curlAuth = GenerateHmacSignature("POST", "");
            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", curlAuth);
            var url = $"{GetApiBaseUrl("order")}/order/cancel-order";
            HttpResponseMessage response = client.PostAsync(url, content).Result;
            string json = response.Content.ReadAsStringAsync().Result;
            _json = JObject.Parse(json);
          }
        }

        if (_json == null) return false;

        string resultCode = _json["resultCode"]?.ToString();
        string resultMessage = _json["resultMessage"]?.ToString();
        // Same rule as InsertOrder: only "OK" is success, and any other code passes resultMessage
        // back through errMsg.
        if (resultCode == "OK")
          isSuccess = true;
        else
          errMsg = resultMessage;
      }
      catch (Exception ex)
      {
        errMsg = "한진 예약 취소 오류: " + ex.Message;
        isSuccess = false;
      }
      return isSuccess;
    }

    // 6. 배송조회 API
    /// <summary>
    /// 한진택배 배송조회 (단건)
    /// ※ 한진 API 요청 시 Authorization과 x-api-key Header를 함께 발송해야함
    /// </summary>
    public static DataTable TrackingSingle(string wblNo)
    {
      // Returns one row per scan event of a single waybill, or null after showing an error.
      DataTable _dtTable = GetHanjinEmptyTable("TrackingSingle").Copy();
      JObject json = null;

      try
      {
        // The request names the waybill and the client EDI code; the property names are the JSON
        // keys.
        var _model = new
        {
          wblNo = wblNo,
          custEdiCd = ClientId
        };
        string jsonText = JsonConvert.SerializeObject(_model);
        var content = new StringContent(jsonText, Encoding.UTF8, "application/json");

        // 프록시 경유 호출
        if (!string.IsNullOrEmpty(PROXY_URL))
        {
          string respProxy = CallViaProxy("tracking_single", jsonText);
          json = JObject.Parse(respProxy);
        }
        else // 기존 직접 호출 방식
        {
          using (var client = new HttpClient())
          {
            // Header
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("x-api-key", ApiKey);
            // Authorization
            string curlAuth = GenerateHmacSignature("POST", "");
            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", curlAuth);

            var url = $"{GetApiBaseUrl("order")}/tracking/tracking-wbl";
            HttpResponseMessage response = client.PostAsync(url, content).Result;
            string _resp = response.Content.ReadAsStringAsync().Result;
            json = JObject.Parse(_resp);
          }
        }

        // Scan events are read from tracking_list. If that key is absent, the empty table is
        // returned, not null.
        var trackings = json["tracking_list"] as JArray;
        if (trackings != null)
        {
          foreach (JObject track in trackings)
          {
            DataRow _dr = _dtTable.NewRow();
            _dr["scanYmd"] = track["scanYmd"]?.ToString();
            _dr["scanTme"] = track["scanTme"]?.ToString();
            _dr["godsStatCd"] = track["godsStatCd"]?.ToString();
            _dr["godsStatNm"] = track["godsStatNm"]?.ToString();
            _dr["brnshpNm"] = track["brnshpNm"]?.ToString();
            _dr["empNm"] = track["empNm"]?.ToString();
            // Every column is copied as text; scanYmd and scanTme are not combined or parsed into
            // dates here.
            _dr["status"] = track["status"]?.ToString();
            _dtTable.Rows.Add(_dr);
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("한진 배송조회(단건) 오류: " + ex.Message, "확인");
        return null;
      }
      return _dtTable;
    }

    /// <summary>
    /// 한진택배 배송조회 (복수건)
    /// ※ 한진 API 요청 시 Authorization과 x-api-key Header를 함께 발송해야함
    /// </summary>
    public static DataTable TrackingMulti(JArray wblList)
    {
      // Like TrackingSingle, but for several waybills at once; each row also carries its waybill
      // number.
      DataTable _dtTable = GetHanjinEmptyTable("TrackingMulti").Copy();
      JObject json = null;

      try
      {
        // The list goes under the snake_case key wbl_list, while the client code uses the
        // camelCase custEdiCd key.
        var _model = new
        {
          custEdiCd = ClientId,
          wbl_list = wblList
        };
        string jsonText = JsonConvert.SerializeObject(_model);
        var contentMulti = new StringContent(jsonText, Encoding.UTF8, "application/json");

        // 프록시 경유 호출
        if (!string.IsNullOrEmpty(PROXY_URL))
        {
          // "tracking_multi" selects the multi-waybill tracking operation on the relay.
          string respProxy = CallViaProxy("tracking_multi", jsonText);
          json = JObject.Parse(respProxy);
        }
        else // 기존 직접 호출 방식
        {
          using (var client = new HttpClient())
          {
            // Header
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Add("x-api-key", ApiKey);
            // Authorization
            string curlAuth = GenerateHmacSignature("POST", "");
            client.DefaultRequestHeaders.Add("Authorization", curlAuth);

            var url = $"{GetApiBaseUrl("order")}/tracking/tracking-wbls";
            HttpResponseMessage response = client.PostAsync(url, contentMulti).Result;
            string _resp = response.Content.ReadAsStringAsync().Result;
            json = JObject.Parse(_resp);
          }
        }

        if (json == null) return null;

        // Events for all requested waybills arrive in one flat tracking_list.
        var trackings = json["tracking_list"] as JArray;
        if (trackings != null)
        {
          foreach (JObject track in trackings)
          {
            DataRow _dr = _dtTable.NewRow();
            // wblNo is the only column that tells which waybill an event belongs to, since events
            // for all waybills share one table.
            _dr["wblNo"] = track["wblNo"]?.ToString();
            _dr["scanYmd"] = track["scanYmd"]?.ToString();
            _dr["scanTme"] = track["scanTme"]?.ToString();
            _dr["godsStatCd"] = track["godsStatCd"]?.ToString();
            _dr["godsStatNm"] = track["godsStatNm"]?.ToString();
            _dr["brnshpNm"] = track["brnshpNm"]?.ToString();
            _dr["empNm"] = track["empNm"]?.ToString();
            _dr["status"] = track["status"]?.ToString();
            _dtTable.Rows.Add(_dr);
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show("한진 배송조회(복수건) 오류: " + ex.Message, "확인");
        return null;
      }
      return _dtTable;
    }

    // Invoice 번호 생성기
    /// <summary>
    /// 한진택배 운송장 번호 생성기 (체크로직 포함)
    /// </summary>
    /// <returns>string</returns>
    public static string GenerateWaybillNumber()
    {
      // Issues the next waybill number from the login office's stored range. It takes the last
      // running number, adds one, rejects a number past end_no, appends a mod-7 check digit and
      // writes the new running number back. Any failure shows a message and returns an empty
      // string, so callers must treat "" as "no number".
      try
      {
        // 0. 현재 사무소의 hanjin_invoice_key 정보를 가져온다 // start_no, end_no, current_no 를 가져온다
        string queryKey = $"SELECT start_no, end_no, current_no FROM hanjin_invoice_key WHERE ocode = {GVar.LoginUser.OfficeCode}";
        // Only the first row for the office is used, as in GetHanjinKeySetting.
        DataTable dtKey = GVar.Db.GetDataTable(queryKey);
        if (dtKey == null || dtKey.Rows.Count == 0)
        {
          MessageBox.Show("운송장번호 대역이 등록되지 않았습니다.", "확인");
          return string.Empty;
        }

        DataRow row = dtKey.Rows[0];
        // Both bounds must parse as whole numbers. An empty or non-numeric value throws and ends
        // in the catch below.
        long start_no = long.Parse(row["start_no"].ToString());
        long end_no = long.Parse(row["end_no"].ToString());

        // 1. 가져온 정보에서 다음 runningno를 채번한다
        // current_no가 NULL이면 start_no를 기준으로, 기준값 + 1
        long current_no = (string.IsNullOrEmpty(row["current_no"].ToString()) ? start_no : long.Parse(row["current_no"].ToString()));
        // With current_no empty and start_no 1000, the first number issued is 1001, so start_no
        // itself is never produced by this path.
        long nextRunningNo = current_no + 1;

        // 2. 다음 runningno가 end_no보다 크면 대역 초과 안내
        if (nextRunningNo > end_no)
        {
          // end_no is inclusive: next equal to end_no is still issued, and only end_no + 1 is
          // refused.
          MessageBox.Show("운송장번호 대역을 초과했습니다. 새로운 대역을 등록하세요.", "확인");
          return string.Empty;
        }

        // 3. 체크디지트 계산
        string runningStr = nextRunningNo.ToString().PadLeft(11, '0');
        // The running number is zero-padded to 11 digits and its remainder mod 7 becomes the check
        // digit. Example: 101 gives "00000000101", and 101 % 7 = 3, so the result is
        // "000000001013", 12 characters. A running number longer than 11 digits is not cut and
        // gives a longer result.
        int checkDigit = (int)(long.Parse(runningStr) % 7);
        string finalInvoice = runningStr + checkDigit;

        // 4. 현재 runningno 컬럼값을 UPDATE를 진행한다
        string updateQuery = $"UPDATE hanjin_invoice_key SET current_no = {nextRunningNo} WHERE ocode = {GVar.LoginUser.OfficeCode}";
        GVar.Db.ExecuteNonQuery(updateQuery);

        return finalInvoice;
      }
      catch (Exception ex)
      {
        MessageBox.Show("운송장번호 채번 오류: " + ex.Message, "확인");
        return string.Empty;
      }
    }

    /// <summary>
    /// Weights the digits from the right by 1, 2, 1, 2…, subtracts 9 from any product above 9, and
    /// returns the amount that brings the sum up to a multiple of 10. Example: "1234" gives 4·1 +
    /// 3·2 + 2·1 + 1·2 = 14, so the result is (10 − 4) % 10 = 6. A non-digit character throws
    /// FormatException.
    /// </summary>
    private static int CalcHanjinCheckDigit(string number)
    {
      int sum = 0;
      int[] weights = { 1, 2 }; // 가중치 1, 2 반복, 끝에서 시작
      int weightIdx = 0;
      for (int i = number.Length - 1; i >= 0; i--)
      {
        int digit = int.Parse(number[i].ToString()) * weights[weightIdx];
        sum += (digit > 9) ? (digit - 9) : digit;
        weightIdx = (weightIdx + 1) % 2;
      }
      return (10 - (sum % 10)) % 10;
    }

    /// <summary>
    /// Maps an API result code to a user-facing message. It returns true only for "OK"; each other
    /// code returns false with userMessage set.
    /// </summary>
    public static bool HandleApiResponse(string resultCode, string resultMessage, out string userMessage)
    {
      userMessage = string.Empty;
      try
      {
        switch (resultCode)
        {
          case "OK":
            userMessage = "정상 처리되었습니다.";
            return true;
          case "400":
            userMessage = "잘못된 요청입니다.";
            break;
          case "401":
            userMessage = "인증 실패(API Key 오류).";
            break;
          case "403":
            userMessage = "권한 없음.";
            break;
          case "429":
            userMessage = "요청 제한 초과.";
            break;
          case "500":
            userMessage = "서버 내부 오류.";
            break;
          case "503":
            userMessage = "서비스 불가 상태.";
            break;
          default:
            // Unlisted codes that start with "ERROR" are labelled business errors and everything
            // else unknown; both append resultMessage. A null code takes the unknown branch.
            if (!string.IsNullOrEmpty(resultCode) && resultCode.StartsWith("ERROR"))
            {
              userMessage = "업무 처리 오류: " + resultMessage;
            }
            else
            {
              userMessage = "알 수 없는 오류: " + resultMessage;
            }
            break;
        }
      }
      catch (Exception ex)
      {
        userMessage = "응답 처리 중 예외 발생: " + ex.Message;
        return false;
      }
      // Reached by every non-OK case that breaks out of the switch.
      return false;
    }

    /// <summary>
    /// 빈 DataTable 생성
    /// </summary>
    /// <param name="type">
    /// WaybillSingle - 운송장 출력 API (단건)
    /// WaybillMulti - 운송장 출력 API (복수건)
    /// ContractCheck - 계약번호 검증
    /// TrackingSingle - 배송조회 (단건)
    /// TrackingMulti - 배송조회 (복수건)
    /// </param>
    static DataTable GetHanjinEmptyTable(string type)
    {
      // Each case builds the columns that the matching API method fills, named exactly as the JSON
      // keys it reads. Renaming a column without the matching key, or the reverse, makes the row
      // assignment throw ArgumentException in that method.
      switch (type)
      {
        case "WaybillSingle":
          DataTable _dtWaybillSingle = new DataTable();
          _dtWaybillSingle.Columns.Add("result_code");
          _dtWaybillSingle.Columns.Add("result_message");
          _dtWaybillSingle.Columns.Add("wbl_num");
          _dtWaybillSingle.Columns.Add("hub_cod");
          _dtWaybillSingle.Columns.Add("tml_cod");
          _dtWaybillSingle.Columns.Add("tml_nam");
          _dtWaybillSingle.Columns.Add("dom_mid");
          _dtWaybillSingle.Columns.Add("cen_cod");
          _dtWaybillSingle.Columns.Add("cen_nam");
          _dtWaybillSingle.Columns.Add("s_tml_cod");
          _dtWaybillSingle.Columns.Add("s_tml_nam");
          _dtWaybillSingle.Columns.Add("prt_add");
          _dtWaybillSingle.Columns.Add("payTypCd");
          _dtWaybillSingle.Columns.Add("rcvrAskCntent");
          _dtWaybillSingle.Columns.Add("dom_rgn");
          _dtWaybillSingle.Columns.Add("es_cod");
          _dtWaybillSingle.Columns.Add("grp_rnk");
          _dtWaybillSingle.Columns.Add("es_nam");
          return _dtWaybillSingle;
        case "WaybillMulti":
          DataTable _dtWaybillMulti = new DataTable();
          _dtWaybillMulti.Columns.Add("msg_key");
          _dtWaybillMulti.Columns.Add("result_code");
          _dtWaybillMulti.Columns.Add("result_message");
          _dtWaybillMulti.Columns.Add("wbl_num");
          _dtWaybillMulti.Columns.Add("hub_cod");
          _dtWaybillMulti.Columns.Add("tml_cod");
          _dtWaybillMulti.Columns.Add("tml_nam");
          _dtWaybillMulti.Columns.Add("dom_mid");
          _dtWaybillMulti.Columns.Add("cen_cod");
          _dtWaybillMulti.Columns.Add("cen_nam");
          _dtWaybillMulti.Columns.Add("s_tml_cod");
          _dtWaybillMulti.Columns.Add("s_tml_nam");
          _dtWaybillMulti.Columns.Add("prt_add");
          _dtWaybillMulti.Columns.Add("payTypCd");
          _dtWaybillMulti.Columns.Add("rcvrAskCntent");
          _dtWaybillMulti.Columns.Add("dom_rgn");
          _dtWaybillMulti.Columns.Add("es_cod");
          _dtWaybillMulti.Columns.Add("grp_rnk");
          _dtWaybillMulti.Columns.Add("es_nam");
          return _dtWaybillMulti;
        case "ContractCheck":
          DataTable _dtContractCheck = new DataTable();
          _dtContractCheck.Columns.Add("resultCode");
          _dtContractCheck.Columns.Add("resultMessage");
          return _dtContractCheck;
        case "TrackingSingle":
          DataTable _dtTrackingSingle = new DataTable();
          _dtTrackingSingle.Columns.Add("scanYmd");
          _dtTrackingSingle.Columns.Add("scanTme");
          _dtTrackingSingle.Columns.Add("godsStatCd");
          _dtTrackingSingle.Columns.Add("godsStatNm");
          _dtTrackingSingle.Columns.Add("brnshpNm");
          _dtTrackingSingle.Columns.Add("empNm");
          _dtTrackingSingle.Columns.Add("status");
          return _dtTrackingSingle;
        case "TrackingMulti":
          DataTable _dtTrackingMulti = new DataTable();
          _dtTrackingMulti.Columns.Add("wblNo");
          _dtTrackingMulti.Columns.Add("scanYmd");
          _dtTrackingMulti.Columns.Add("scanTme");
          _dtTrackingMulti.Columns.Add("godsStatCd");
          _dtTrackingMulti.Columns.Add("godsStatNm");
          _dtTrackingMulti.Columns.Add("brnshpNm");
          _dtTrackingMulti.Columns.Add("empNm");
          _dtTrackingMulti.Columns.Add("status");
          return _dtTrackingMulti;
      }
      // An unrecognized type yields a table with no columns, and any later column assignment on it
      // throws.
      return new DataTable();
    }

    /// <summary>
    /// Hanjin 주문등록 반영 처리(전체)
    /// </summary>
    public static bool Hanjin_DeliveryTrans_Ord_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtHanjinKeyRow, out DataTable _outTable, bool _bSaleYn = false, bool _bCancelYn = false)
    {
      // Collapses detail lines into one send-order row per group of consecutive lines that share
      // midx, invoiceno_det_moto and invoicenum after sorting. Each group keeps the first line's
      // receiver and payment fields, joins the detail keys into detail_sno_temp, summarizes the
      // product names and counts them. In cancel mode it first requires a hanjin_invoice record
      // for the first line's invoiceno_det_moto. It returns false with _outTable null when that
      // check fails or there are no lines.
      string _midx = string.Empty;
      string _midx_temp = string.Empty;
      string _invoiceno_det_moto = string.Empty;
      string _invoiceno_det_moto_temp = string.Empty;
      string _invoicenum = string.Empty;
      string _invoicenum_temp = string.Empty;
      string _detail_sno_temp = string.Empty;
      string _pName = string.Empty;
      int _pNameCnt = 0;
      int j = 0;
      DataTable _dtTempTable;
      DataTable _dtOutTable;
      string query = string.Empty;
      DataTable _dtTempCheckTable = null;

      _outTable = null;

      // 주문번호(h_pid), 사전주문번호(원거래번호:invoiceno_det_moto) 정보가 Hanjin에 주문등록된 건인지 확인한다(주문취소 대상이나 확인 없이 주문취소 처리 요청을 하게되면 어차피 관련건이 없음의 return값을 받기때문에 확인 절차)
      if (_bCancelYn == true)
      {
        // Only the first row's invoiceno_det_moto is looked up, as a wblNo. Quotes are doubled so
        // a value containing ' stays inside the SQL literal.
        query = "SELECT * FROM hanjin_invoice AS a WHERE a.wblNo = '" + _MainTable.Rows[0]["invoiceno_det_moto"].ToString().Replace("'", "''") + "'";
        _dtTempCheckTable = GVar.Db.GetDataTable(query);
        if (_dtTempCheckTable == null)
          return false;
        else if (_dtTempCheckTable.Rows.Count == 0)
          return false;
      }

      // Clone copies only the column layout. The two added columns hold the joined detail keys and
      // the item count per group.
      _dtTempTable = _MainTable.Clone();
      _dtTempTable.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
      _dtTempTable.Columns.Add(new DataColumn("goodscnt", typeof(int)));
      // Sorting makes each group contiguous, which the single pass below depends on. invoicenum
      // and seq sort numerically through GMod.ConvertToInt, and the other two keys sort as text.
      foreach (DataRow _row in _MainTable.AsEnumerable().OrderBy(r => r["midx"].ToString()).ThenBy(r => r["invoiceno_det_moto"].ToString()).ThenBy(r => GMod.ConvertToInt(r["invoicenum"])).ThenBy(r => GMod.ConvertToInt(r["seq"])).ToArray()) //조건 식별자 순으로 데이터를 정렬 시킨다.
      {
        _midx = _row["midx"].ToString();
        _invoiceno_det_moto = _row["invoiceno_det_moto"].ToString();
        // A change in midx or invoiceno_det_moto always starts a new group, whatever the
        // invoicenum.
        if (_midx != _midx_temp || _invoiceno_det_moto != _invoiceno_det_moto_temp)
        {
          // Clearing the previous invoicenum makes a change of midx or invoiceno_det_moto start a
          // fresh invoicenum sequence.
          _invoicenum_temp = string.Empty;
          _invoicenum = _row["invoicenum"].ToString();
          // Before starting the new group, the one being built is finished on the last row added:
          // its keys, summary name and count are written there.
          if (_detail_sno_temp != "")
          {
            // invoicenum 변경 시 이전 행의 detail_sno_temp 저장 및 변수 초기화
            _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["detail_sno_temp"] = _detail_sno_temp;
            _detail_sno_temp = string.Empty;
            if (_pNameCnt > 0)
              _pName = _pName + " 외 " + _pNameCnt.ToString() + "건";
            _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["pname"] = _pName;
            _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["goodscnt"] = _pNameCnt + 1;
            _pName = string.Empty;
            _pNameCnt = 0;
          }

          // The new group row copies the receiver, address, message and payment fields of its
          // first line only; later lines in the group add only keys and the count.
          DataRow newRow = _dtTempTable.NewRow();
          newRow["midx"] = _row["midx"];
          newRow["seq"] = _row["seq"];
          newRow["pname"] = _row["pname"];
          newRow["invoiceno_det_moto"] = _row["invoiceno_det_moto"];
          newRow["invoicenum"] = _row["invoicenum"];
          newRow["shipcharge"] = _row["shipcharge"];
          newRow["consignee_name"] = _row["consignee_name"];
          newRow["consignee_zipcode"] = _row["consignee_zipcode"];
          newRow["consignee_addr_m"] = _row["consignee_addr_m"];
          newRow["consignee_addr_d"] = _row["consignee_addr_d"];
          newRow["consignee_telno"] = _row["consignee_telno"];
          newRow["consignee_hpno"] = _row["consignee_hpno"];
          newRow["transport_msg"] = _row["transport_msg"];
          newRow["invoiceno_payTypCd"] = _row["invoiceno_payTypCd"];
          newRow["invoiceno_boxTypCd"] = _row["invoiceno_boxTypCd"];
          // In sale mode each detail key is "seq:subseq" and s_type and subseq are copied too, so
          // _MainTable must have those columns. Otherwise the key is just seq.
          if (_bSaleYn)
          {
            newRow["s_type"] = _row["s_type"].ToString();
            newRow["subseq"] = _row["subseq"];
            _detail_sno_temp = _row["seq"].ToString() + ":" + _row["subseq"].ToString();
          }
          else
            _detail_sno_temp = _row["seq"].ToString();
          _pName = _row["pname"].ToString();
          _dtTempTable.Rows.Add(newRow);
          _midx_temp = _midx;
          _invoiceno_det_moto_temp = _invoiceno_det_moto;
          _invoicenum_temp = _invoicenum;
        }
        else
        {
          // Same midx and invoiceno_det_moto: a different invoicenum still starts a new group.
          _invoicenum = _row["invoicenum"].ToString();
          if (_invoicenum != _invoicenum_temp)
          {
            if (_detail_sno_temp != "")
            {
              // invoicenum 변경 시 이전 행의 detail_sno_temp 저장 및 변수 초기화
              _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["detail_sno_temp"] = _detail_sno_temp;
              _detail_sno_temp = string.Empty;
              if (_pNameCnt > 0)
                _pName = _pName + " 외 " + _pNameCnt.ToString() + "건";
              _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["pname"] = _pName;
              _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["goodscnt"] = _pNameCnt + 1;
              _pName = string.Empty;
              _pNameCnt = 0;
            }

            DataRow newRow = _dtTempTable.NewRow();
            newRow["midx"] = _row["midx"];
            newRow["seq"] = _row["seq"];
            newRow["pname"] = _row["pname"];
            newRow["invoiceno_det_moto"] = _row["invoiceno_det_moto"];
            newRow["invoicenum"] = _row["invoicenum"];
            newRow["shipcharge"] = _row["shipcharge"];
            newRow["consignee_name"] = _row["consignee_name"];
            newRow["consignee_zipcode"] = _row["consignee_zipcode"];
            newRow["consignee_addr_m"] = _row["consignee_addr_m"];
            newRow["consignee_addr_d"] = _row["consignee_addr_d"];
            newRow["consignee_telno"] = _row["consignee_telno"];
            newRow["consignee_hpno"] = _row["consignee_hpno"];
            newRow["transport_msg"] = _row["transport_msg"];
            newRow["invoiceno_payTypCd"] = _row["invoiceno_payTypCd"];
            newRow["invoiceno_boxTypCd"] = _row["invoiceno_boxTypCd"];
            if (_bSaleYn)
            {
              newRow["s_type"] = _row["s_type"].ToString();
              newRow["subseq"] = _row["subseq"];
              _detail_sno_temp = _row["seq"].ToString() + ":" + _row["subseq"].ToString();
            }
            else
              _detail_sno_temp = _row["seq"].ToString();
            _pName = _row["pname"].ToString();
            _dtTempTable.Rows.Add(newRow);
            _invoicenum_temp = _invoicenum;
          }
          else
          {
            // Same group: the key is appended with ';', giving e.g. "1;2;3" or, in sale mode,
            // "1:0;2:0;3:1".
            if (_bSaleYn)
            {
              if (_detail_sno_temp == "")
              {
                _detail_sno_temp = _row["seq"].ToString() + ":" + _row["subseq"].ToString();
              }
              else
              {
                _detail_sno_temp = _detail_sno_temp + ";" + _row["seq"].ToString() + ":" + _row["subseq"].ToString();
              }
            }
            else
            {
              if (_detail_sno_temp == "")
              {
                _detail_sno_temp = _row["seq"].ToString();
              }
              else
              {
                _detail_sno_temp = _detail_sno_temp + ";" + _row["seq"].ToString();
              }
            }
            // If the group's first name was empty, the first non-empty name takes its place
            // without counting. Otherwise each extra line raises the count.
            if (_pName == "")
              _pName = _row["pname"].ToString();
            else
              _pNameCnt++;
          }
        }
      }
      // An empty _MainTable produces no groups, and the method returns false.
      if (_dtTempTable == null)
        return false;
      if (_dtTempTable.Rows.Count == 0)
        return false;
      // The loop finishes a group only when the next one starts, so the last group is closed here.
      if (_detail_sno_temp != "")
      {
        // invoicenum 변경 시 이전 행의 detail_sno_temp 저장 및 변수 초기화
        _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["detail_sno_temp"] = _detail_sno_temp;
        _detail_sno_temp = string.Empty;
        if (_pNameCnt > 0)
          _pName = _pName + " 외 " + _pNameCnt.ToString() + "건";
        _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["pname"] = _pName;
        _dtTempTable.Rows[_dtTempTable.Rows.Count - 1]["goodscnt"] = _pNameCnt + 1;
        _pName = string.Empty;
        _pNameCnt = 0;
      }

      // Output rows follow the send-order schema that InsertOrder reads.
      _dtOutTable = GetHanjinSendOrderEmptyTable().Copy();
      j = 0;
      for (; j < _dtTempTable.Rows.Count; j++)
      {
        DataRow _tempDtRow = _dtTempTable.Rows[j];
        DataRow _outTableNewRow = _dtOutTable.NewRow();
        // Every row gets the same client_id from the supplied credential row.
        _outTableNewRow["client_id"] = _dtHanjinKeyRow["client_id"].ToString();
        // midx becomes orderNo, which InsertOrder sends as custOrdNo and CancelOrder later needs.
        _outTableNewRow["orderNo"] = _tempDtRow["midx"].ToString(); // OIK00_MIDX

        // wblNo starts empty. InsertOrder sends whatever this column holds when it is called.
        _outTableNewRow["wblNo"] = (""); // 2026-02-02 : Hanjin 신규 운송장 채번 역할 부여
        _outTableNewRow["svcCatCd"] = ("S"); // 일단 일반 (한진배송은 회수 반품 관련건은 없음)

        _outTableNewRow["invoiceno_payTypCd"] = _tempDtRow["invoiceno_payTypCd"].ToString(); // 기존 Hanjin 결제타입 불러온값 세팅(기존에 신규일 경우 선불로 세팅했던 부분 제거 요청, 2025-08-05)
        _outTableNewRow["invoiceno_boxTypCd"] = _tempDtRow["invoiceno_boxTypCd"].ToString();
        _outTableNewRow["comodityNm"] = _tempDtRow["pname"].ToString();
        // Pickup date is the local current date as yyyyMMdd, the same for every row.
        _outTableNewRow["pickupAskDt"] = (DateTime.Today.ToString("yyyyMMdd")); // 출고일(당일) 기준으로 세팅
        _outTableNewRow["state"] = 0;

        // Sender fields for all rows come from _dtOrderTable's first row, so that table must have
        // at least one row. Phone hyphens are stripped as the API expects.
        _outTableNewRow["sndrNm"] = _dtOrderTable.Rows[0]["comp_name"].ToString();
        _outTableNewRow["sndrTelNo"] = _dtOrderTable.Rows[0]["telno1"].ToString().Replace("-", "");
        _outTableNewRow["sndrZip"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
        _outTableNewRow["sndrBaseAddr"] = _dtOrderTable.Rows[0]["addr_m"].ToString();
        _outTableNewRow["sndrDtlAddr"] = _dtOrderTable.Rows[0]["addr_d"].ToString();

        _outTableNewRow["rcvrNm"] = _tempDtRow["consignee_name"].ToString();
        // The landline is used unless it is empty once hyphens are removed; then the mobile number
        // is used.
        if (_tempDtRow["consignee_telno"].ToString().Replace("-", "") == string.Empty)
          _outTableNewRow["rcvrTelNo"] = _tempDtRow["consignee_hpno"].ToString().Replace("-", "");
        else
          _outTableNewRow["rcvrTelNo"] = _tempDtRow["consignee_telno"].ToString().Replace("-", "");
        _outTableNewRow["rcvrZip"] = _tempDtRow["consignee_zipcode"].ToString();
        _outTableNewRow["rcvrBaseAddr"] = _tempDtRow["consignee_addr_m"].ToString();
        _outTableNewRow["rcvrDtlAddr"] = _tempDtRow["consignee_addr_d"].ToString();
        _outTableNewRow["rcvrAskCntent"] = _tempDtRow["transport_msg"].ToString();
        // detail_sno_temp carries the joined source keys so a caller can map each registered order
        // back to its detail lines.
        _outTableNewRow["detail_sno_temp"] = _tempDtRow["detail_sno_temp"];
        _dtOutTable.Rows.Add(_outTableNewRow);
      }

      // The output is a copy, independent of the working table.
      _outTable = _dtOutTable.Copy();
      return true;
    }

    /// <summary>
    /// 주문등록 처리중 각종 Table에 대한 키값 확인을 위한 사용
    /// </summary>
    static DataTable GetHanjinEmptyTable(int isType)
    {
      // An int-keyed overload, separate from the string-keyed GetHanjinEmptyTable, building result
      // tables for other steps. Any type other than 1–3 returns a table with no columns.
      DataTable dTable = new DataTable();
      switch (isType)
      {
        case 1: // ReturnResult용 DataTable
          dTable.Columns.Add(new DataColumn("result", typeof(string)));
          dTable.Columns.Add(new DataColumn("message", typeof(string)));
          dTable.Columns.Add(new DataColumn("ukey", typeof(string)));
          dTable.Columns.Add(new DataColumn("rcvrBaseAddr", typeof(string)));
          dTable.Columns.Add(new DataColumn("rcvrDtlAddr", typeof(string)));
          dTable.Columns.Add(new DataColumn("rcvrZip", typeof(string)));
          break;
        case 2: // 결과메시지(insert-order, cancel-order)를 받기 위한 DataTable
          dTable.Columns.Add(new DataColumn("rtnCd", typeof(string)));
          dTable.Columns.Add(new DataColumn("rtnMsg", typeof(string)));
          dTable.Columns.Add(new DataColumn("svcCatCd", typeof(string)));
          dTable.Columns.Add(new DataColumn("invoiceno_payTypCd", typeof(string)));
          dTable.Columns.Add(new DataColumn("orderNo", typeof(string)));
          dTable.Columns.Add(new DataColumn("wblNo", typeof(string)));
          break;
        case 3: // set-tracking
          dTable.Columns.Add(new DataColumn("code", typeof(string)));
          dTable.Columns.Add(new DataColumn("message", typeof(string)));
          dTable.Columns.Add(new DataColumn("rcvrNm", typeof(string)));
          dTable.Columns.Add(new DataColumn("rcvrTelNo", typeof(string)));
          dTable.Columns.Add(new DataColumn("sndrNm", typeof(string)));
          dTable.Columns.Add(new DataColumn("sndrTelNo", typeof(string)));
          dTable.Columns.Add(new DataColumn("wblNo", typeof(string)));
          dTable.Columns.Add(new DataColumn("godsStatCd", typeof(string)));
          dTable.Columns.Add(new DataColumn("godsStatNm", typeof(string)));
          dTable.Columns.Add(new DataColumn("scanYmd", typeof(string)));
          dTable.Columns.Add(new DataColumn("scanTme", typeof(string)));
          dTable.Columns.Add(new DataColumn("brnshpNm", typeof(string)));
          dTable.Columns.Add(new DataColumn("empNm", typeof(string)));
          dTable.Columns.Add(new DataColumn("status", typeof(string)));
          break;
      }
      return dTable;
    }

    /// <summary>
    /// Hanjin 주문등록용 테이블 생성
    /// </summary>
    public static DataTable GetHanjinSendOrderEmptyTable()
    {
      // Column names here are the keys InsertOrder reads from orderRow; client_id, state,
      // rcvrAskCntent and detail_sno_temp are carried for the caller and not sent by InsertOrder.
      return new DataTable
      {
        Columns =
        {
        new DataColumn("client_id", typeof(string)),
        new DataColumn("orderNo", typeof(string)),
        new DataColumn("wblNo", typeof(string)),
        new DataColumn("svcCatCd", typeof(string)), // ST-일반(SL-산간 도서추가되나 응답값 ST로 처리),SR-반품,PR-수집
        new DataColumn("invoiceno_payTypCd", typeof(string)),
        new DataColumn("invoiceno_boxTypCd", typeof(string)),
        new DataColumn("comodityNm", typeof(string)),
        new DataColumn("pickupAskDt", typeof(string)), // yyyyMMdd(당일)
        new DataColumn("state", typeof(int)),
        new DataColumn("sndrNm", typeof(string)), // 보내는분상호명
        new DataColumn("sndrTelNo", typeof(string)), // 대표전화번호에서 하이픈 제외
        new DataColumn("sndrZip", typeof(string)), // 우편번호
        new DataColumn("sndrBaseAddr", typeof(string)), // 보내는분주소
        new DataColumn("sndrDtlAddr", typeof(string)), // 보내는분상세주소
        new DataColumn("rcvrNm", typeof(string)), // 받는분
        new DataColumn("rcvrTelNo", typeof(string)),
        new DataColumn("rcvrZip", typeof(string)),
        new DataColumn("rcvrBaseAddr", typeof(string)),
        new DataColumn("rcvrDtlAddr", typeof(string)),
        new DataColumn("rcvrAskCntent", typeof(string)),
        new DataColumn("detail_sno_temp", typeof(string))
        }
      };
    }

    /// <summary>
    /// HMAC Signature 생성 (테스트 서버의 HMAC 생성 유틸 API 호출)
    /// </summary>
    public static bool GenerateHmacSignatureTest(out string signature, out string errMsg)
    {
      // Asks the staging utility endpoint to build the Authorization value from ClientId and
      // SecretKey. It returns true only when the reply has an Authorization field; otherwise
      // errMsg explains the failure. GenerateHmacSignature calls it in staging mode and falls back
      // to local signing on false.
      bool isSuccess = false;
      signature = string.Empty;
      errMsg = string.Empty;
      JObject json = null;

      try
      {
        var body = new
        {
          client_id = ClientId, // 발급받은 ClientId(EDI 코드) 입력
          secret_key = SecretKey // 발급받은 SecretKey 입력
        };

        string jsonText = JsonConvert.SerializeObject(body);
        var content = new StringContent(jsonText, Encoding.UTF8, "application/json");

        using (var client = new HttpClient())
        {
          // Header
          client.DefaultRequestHeaders.Clear();
          client.DefaultRequestHeaders.Add("x-api-key", ApiKey);
          // client_id goes both in a header and in the JSON body.
          client.DefaultRequestHeaders.Add("client_id", ClientId);

          // The URL is fixed to the staging host, whatever the config switch says.
          var url = "https://api-stg.hanjin.com/v1/util/hmacgen";
          HttpResponseMessage response = client.PostAsync(url, content).Result;
          string _resp = response.Content.ReadAsStringAsync().Result;
          json = JObject.Parse(_resp);

          // A reply without Authorization is a failure even when the HTTP call itself succeeded.
          if (json != null && json["Authorization"] != null)
          {
            signature = json["Authorization"].ToString();
            isSuccess = true;
          }
          else
          {
            errMsg = "응답 파싱 실패: Authorization 필드 없음";
          }
        }
      }
      catch (Exception ex)
      {
        errMsg = "한진 HMAC Signature 생성 오류: " + ex.Message;
        isSuccess = false;
      }

      return isSuccess;
    }

    /// <summary>
    /// HANJIN전용 인쇄(실버프린터 최적화)
    /// </summary>
    public static void HanjinInvoicePrintFS(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable, DataRow _dtHanjinKeyRow, bool _bSetYn = false)
    {
      // Lays out one label page per row of _dtTable in the preview window. The barcode widths are
      // sized from the selected printer's resolution.
      string _strImagePath = string.Empty;
      _strImagePath = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
      try
      {
        DirectoryInfo _di = new DirectoryInfo(_strImagePath);
        // DirectoryInfo.Create does nothing if the folder already exists. Other errors are only
        // written to the console, and printing continues.
        _di.Create();
      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
      }

      // _dtTable must have a numeric c_count column with at least one non-null value. Otherwise
      // Compute or int.Parse throws, and nothing here catches it.
      int _iRecordCount = int.Parse(_dtTable.Compute("SUM(c_count)", string.Empty).ToString());

      // Page count equals row count, so the document is sized before any page is drawn.
      _wnd.m_PageCount = _dtTable.Rows.Count;
      _wnd.InitializeDocument();

      int _iPageCount = 0;

      var pset = new System.Drawing.Printing.PrinterSettings();
      pset.PrinterName = _wnd.m_PrintName;

      // 목표: 가로10mm*센치28mm
      int printerDpi = 0;
      try
      {
        var res = pset.DefaultPageSettings.PrinterResolution;  // DEVMODE
        // The X resolution of the printer's default page settings is used. Any failure leaves 0,
        // which is replaced just below.
        if (res != null) printerDpi = res.X;
      }
      catch { /* 조회 실패 시 기본값 사용 */ }
      // 203 dpi is used whenever the printer reports no positive resolution.
      if (printerDpi <= 0) printerDpi = 203; // Bixolon 기본

      // mm→px 환산 (mm / 25.4 * dpi)
      int bitmapBarcode1_Width = (int)Math.Round(10d * printerDpi / 25.4);  // 가로 10mm
      // At 203 dpi, 10 mm is 10·203/25.4 ≈ 79.9, which rounds to 80 px, and 28 mm is 28·203/25.4 ≈
      // 223.8, which rounds to 224 px.
      int bitmapBarcode2_Width = (int)Math.Round(28d * printerDpi / 25.4);  // 세로 28mm

      for (int i = 0; i < _dtTable.Rows.Count; i++)
      {
        DataRow _newRow = _dtTable.Rows[i];
        // The canvas is cleared and the page index set before drawing, so each row's elements land
        // only on its own page.
        _wnd.pageCanvas.Children.Clear();
        _wnd.Document.CurrentPageIndex = _iPageCount;
        Page _page = _wnd.Document.CurrentPage;

        // The 28 mm width is passed first. Inside PrintHanjinInvoiceFS, _bitmapBarcode1_Width
        // therefore holds 224 px and _bitmapBarcode2_Width 80 px at 203 dpi.
        PrintHanjinInvoiceFS(_wnd, _newRow, _dtProdTable, _dtHanjinKeyRow, 1, 1, _bSetYn,
          bitmapBarcode2_Width, bitmapBarcode1_Width);

        // Each page is committed right after it is laid out, before the next row clears the
        // canvas.
        _wnd.DrawPage();
        _iPageCount++;
      }
    }

    /// <summary>
    /// HANJIN전용 인쇄 상세(실버프린터)
    /// </summary>
    private static void PrintHanjinInvoiceFS(PrintPreviewWindow _wnd, DataRow _nRow, DataTable _dtProdTable, DataRow _dtHanjinKeyRow, int _iCnt, double _dTotalCnt, bool _bSetYn = false, int _bitmapBarcode1_Width = 224, int _bitmapBarcode2_Width = 260)
    {
      // Places every field of one label: routing codes, terminal names, two CODE_128 barcodes of
      // the waybill number, address, fare type, delivery message, region label, masked receiver
      // data and sender data. Positions are offsets from the left and top margins stored in
      // application settings. The row must contain the routing columns read below; the sender
      // columns are optional.
      System.Drawing.Bitmap bitmapBarcode1 = null;
      // _bitmapBarcode_Width takes the second width argument (80 px at 203 dpi as called) for the
      // larger barcode. _bitmapBarcode2_Width_temp is assigned but not read.
      int _bitmapBarcode_Width = _bitmapBarcode2_Width;
      int _bitmapBarcode2_Width_temp = _bitmapBarcode1_Width;

      string _strFontName1 = "나눔고딕";
      System.Windows.Media.Color _nColor1 = System.Windows.Media.Colors.Black;
      double _dLeftMargin = GMod.ConvertToDouble(J3Main.Properties.Settings.Default.Printer_Invoice_LeftMargin);
      double _dUpMargin = GMod.ConvertToDouble(J3Main.Properties.Settings.Default.Printer_Invoice_UpMargin);
      string _prodStr = string.Empty;

      // 출발 Hub
      //_wnd, X, Y, W, H, Front, 색상, Size, 가로정렬, 테두리사용여부, 배경사용여부, 라운드처리여부
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 4.5, _dUpMargin + 7.0, 35.0, 15.0, _nRow["hub_cod"].ToString(), _nColor1, 38.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));
      // The hub and terminal codes at the top use the same 38-point style and differ only in
      // horizontal offset.
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 21.0, _dUpMargin + 7.0, 35.0, 15.0, _nRow["tml_cod"].ToString(), _nColor1, 38.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));

      // The first barcode uses the first width argument and an 80-pixel height, with no
      // human-readable text.
      ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter();
      writer.Format = ZXing.BarcodeFormat.CODE_128;
      writer.Options = new ZXing.Common.EncodingOptions
      {
        Width = _bitmapBarcode1_Width,
        Height = 80,
        Margin = 1,
        PureBarcode = true
      };
      // This barcode encodes the raw wblno value. The second barcode below encodes the hyphen-free
      // formatted string instead.
      bitmapBarcode1 = writer.Write(_nRow["wblno"].ToString());
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 93, _dUpMargin + 22.0, 30.0, 10.0, string.Empty, _nColor1, 15, System.Windows.TextAlignment.Center, true, true, false, true, true, _strFontName1, System.Windows.VerticalAlignment.Top, 1, 1, "0", false, false, false, false, bitmapBarcode1));
      if (bitmapBarcode1 != null)
      {
        // The first bitmap is disposed once it has been handed to the page, and the variable is
        // reused for the second barcode.
        bitmapBarcode1.Dispose();
        bitmapBarcode1 = null;
      }
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 38.0, _dUpMargin + 7.0, 35.0, 15.0, _nRow["dom_mid"].ToString(), _nColor1, 38.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));

      // 터미널명
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 74.0, _dUpMargin + 15.0, 12.0, 4.0, _nRow["cen_cod"].ToString(), _nColor1, 12.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1)); //센터코드
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 74.0, _dUpMargin + 19.0, 12.0, 4.0, _nRow["cen_nam"].ToString(), _nColor1, 12.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1)); //배송터미널명
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 7.0, _dUpMargin + 17.0, 11.0, 7.0, "발지:" + _nRow["s_tml_cod"].ToString(), _nColor1, 13.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1)); //발터미널코드(센터코드)
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 21.0, _dUpMargin + 17.0, 20.0, 7.0, _nRow["s_tml_nam"].ToString(), _nColor1, 13.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1)); //발터미널명(센터명)

      // A missing column or DBNull gives "", so the formatting below never sees null.
      string strWblNum = _nRow != null && _nRow.Table.Columns.Contains("wblno") && _nRow["wblno"] != DBNull.Value
    ? _nRow["wblno"].ToString()
    : "";
      // 12자리 이상이면 4-4-4 형식으로 포맷팅, 아니면 원본 그대로
      string strWblNumWithHyphen = strWblNum.Length >= 12
        ? strWblNum.Substring(0, 4) + "-" + strWblNum.Substring(4, 4) + "-" + strWblNum.Substring(8, 4)
        : strWblNum;
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 15.5, _dUpMargin + 0.7, 40.0, 5.0, strWblNumWithHyphen, _nColor1, 18.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));

      ZXing.BarcodeWriter writer2 = new ZXing.BarcodeWriter();
      writer2.Format = ZXing.BarcodeFormat.CODE_128;
      writer2.Options = new ZXing.Common.EncodingOptions
      {
        Width = _bitmapBarcode_Width,
        Height = 112,
        Margin = 1,
        PureBarcode = true // 텍스트 없이 바코드만
      };
      // Removing the hyphens gives back the 12-character core, so this barcode matches the printed
      // text, not any characters past 12.
      bitmapBarcode1 = writer2.Write(strWblNumWithHyphen.Replace("-", ""));
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 74, _dUpMargin + 79.0, 42.0, 14.0, string.Empty, _nColor1, 40, System.Windows.TextAlignment.Center, true, true, false, true, true, _strFontName1, System.Windows.VerticalAlignment.Top, 1, 1, "0", false, false, false, false, bitmapBarcode1));
      // The hyphenated number is printed again under the large barcode.
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 81, _dUpMargin + 93, 40.0, 5.0, strWblNumWithHyphen, _nColor1, 14, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));

      // 도착서브터미널(HUB)
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 74.0, _dUpMargin + 3.0, 20.0, 15.0, _nRow["grp_rnk"].ToString(), _nColor1, 20.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1)); //간선노선
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 51.0, _dUpMargin + 12.5, 20.0, 15.0, _nRow["es_nam"].ToString(), _nColor1, 23.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1)); //배송점명

      // 주소
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 7.0, _dUpMargin + 34.0, 83.0, 8.0, _nRow["prt_add"].ToString(), _nColor1, 14.0, System.Windows.TextAlignment.Left, true, false, false, true, true, _strFontName1, System.Windows.VerticalAlignment.Top));

      // 운임
      string _strPayTypCd = _nRow["payTypCd"].ToString();
      // PP, CC, CD and CT get their own fare labels. Any other value, including empty, prints the
      // generic credit label.
      switch (_strPayTypCd)
      {
        case "PP":
          _prodStr = "운임: 선불"; // 선불
          break;
        case "CC":
          _prodStr = "운임: 착불"; // 착불
          break;
        case "CD":
          _prodStr = "운임: 발지신용"; // 발지신용
          break;
        case "CT":
          _prodStr = "운임: 착지신용"; // 착지신용
          break;
        default:
          _prodStr = "운임: 신용"; // 신용
          break;
      }
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 93.0, _dUpMargin + 33.0, 27.0, 8.0, _prodStr, _nColor1, 12.0, System.Windows.TextAlignment.Left, true, false, false, false, true, "나눔고딕"));

      // 배송메세지
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 5.0, _dUpMargin + 85.0, 100.0, 4.0, _nRow["rcvrAskCntent"].ToString(), _nColor1, 11.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));

      // 도서산간구분(단순 표시만, 비용체계가 Hanjin 전산에 반영되어 표시만 처리함)
      string _dom_rgn = _nRow != null && _nRow.Table.Columns.Contains("dom_rgn") && _nRow["dom_rgn"] != DBNull.Value
    ? _nRow["dom_rgn"].ToString()
    : "";
      // Only "7" and "9" print a region label; any other value prints an empty box.
      string _prdInfo = _dom_rgn == "7" ? "제주"
        : _dom_rgn == "9" ? "도서지역"
        : "";
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 98.0, _dUpMargin + 16.0, 20.0, 5.0, _prdInfo, _nColor1, 15.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));

      // 도착TMNL(HUB)    
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 56.0, _dUpMargin + 3.0, 35.0, 15.0, _nRow["es_cod"].ToString(), _nColor1, 20.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1)); // 센터. 도착TRM코드

      // 받는분(본인)
      // 이름 가운데 마스킹, 전화번호 끝 4자리 마스킹
      string _rcvrName = MaskName(_nRow["rcvrNm"].ToString());
      // MaskPhone already inserts hyphens, so FormatTelNumber returns its result unchanged. A
      // number of four digits or fewer becomes "****" with no hyphen, which FormatTelNumber
      // reduces to "".
      string _rcvrHP = MaskPhone(_nRow["rcvrTelNo"].ToString());
      // The receiver address is printed in full, unlike the sender address, which goes through
      // MaskAddress.
      string _rcvrAddr = _nRow["rcvrBaseAddr"].ToString() + " " + _nRow["rcvrDtlAddr"].ToString();
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 7.0, _dUpMargin + 24.0, 30.0, 4.0, _rcvrName, _nColor1, 10.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 30.0, _dUpMargin + 24.0, 40.0, 4.0, FormatTelNumber(_rcvrHP), _nColor1, 10.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));
      // The address box has word wrap enabled and is centered vertically within its 7-unit height.
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 7.0, _dUpMargin + 27.0, 82.0, 7.0, _rcvrAddr, _nColor1, 11.0, System.Windows.TextAlignment.Left, true, false, false, true, true, _strFontName1, System.Windows.VerticalAlignment.Center));

      // --------------------------

      // 보내는분
      string _sndrName = _nRow.Table.Columns.Contains("sndrNm") ? _nRow["sndrNm"].ToString() : "";
      // Sender fields are read only if their columns exist; otherwise they print blank. Name and
      // phone are printed unmasked.
      string _sndrHP = _nRow.Table.Columns.Contains("sndrTelNo") ? _nRow["sndrTelNo"].ToString() : "";
      string _sndrAddr = (_nRow.Table.Columns.Contains("sndrBaseAddr") ? _nRow["sndrBaseAddr"].ToString() : "") + " " +
                         (_nRow.Table.Columns.Contains("sndrDtlAddr") ? _nRow["sndrDtlAddr"].ToString() : "");

      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 7.0, _dUpMargin + 43.5, 30.0, 3.5, _sndrName, _nColor1, 11.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 45.0, _dUpMargin + 43.5, 40.0, 3.5, _sndrHP, _nColor1, 11.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));
      // Only the sender address is shortened, by MaskAddress.
      string _maskAddr = MaskAddress(_sndrAddr);
      _wnd.Document.AddBorder(_wnd.Border(_dLeftMargin + 7.0, _dUpMargin + 46.5, 110.0, 3.5, _maskAddr, _nColor1, 11.0, System.Windows.TextAlignment.Left, true, false, false, false, true, _strFontName1));
    }

    /// <summary>
    /// Renders data as a barcode image file at path. The value is selected as a one-row table
    /// through the database and fed to the receipt barcode report with the given type. Quotes are
    /// doubled so a value containing ' stays inside the SQL literal.
    /// </summary>
    private static void GenerateBarcodeImage(string data, string path, int type)
    {
      string _safeData = (data ?? string.Empty).Replace("'", "''");
      DataTable _barcodeTable = GVar.Db.GetDataTable("SELECT 1 as num, '" + _safeData + "' as name_1, '" + _safeData + "' as pce_bcode_1 FROM dual");
      J3Main.BaseClasses.Report.BarCodePrint_Receipt barCodePrint_Receipt = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(_barcodeTable, type);
      barCodePrint_Receipt.ExportToImage(path);
    }

    /// <summary>
    /// Hanjin식 전화번호 문구 전환(파라미터로 받는 문구의 "-" 유무에 따른 변환처리), DDD와 사무실번호 혹은 이동번호 사무실번호를 4자리 이하로 처리
    /// </summary>
    static private string FormatTelNumber(string _telno)
    {
      // Null, empty or whitespace input is returned as given, so null stays null.
      if (string.IsNullOrWhiteSpace(_telno))
        return _telno;

      // 하이픈이 이미 있다면 그대로 반환
      if (_telno.Contains("-"))
        return _telno;

      // 숫자만 남기기
      string digits = System.Text.RegularExpressions.Regex.Replace(_telno, @"[^\d]", "");

      // Only exact lengths are formatted: "021234567" gives "02-123-4567", "01012345678" gives
      // "010-1234-5678", "15881234" gives "1588-1234" and "0311234567" gives "031-123-4567". Other
      // lengths, including a ten-digit number starting with 02, come back as digits only.
      if (digits.StartsWith("02"))
      {
        // 서울 지역번호
        if (digits.Length == 9) // 02-XXX-XXXX
          return digits.Substring(0, 2) + "-" + digits.Substring(2, 3) + "-" + digits.Substring(5);
      }
      else if (digits.StartsWith("01"))
      {
        if (digits.Length == 11) // 010-XXXX-XXXX
          return digits.Substring(0, 3) + "-" + digits.Substring(3, 4) + "-" + digits.Substring(7);
      }
      else
      {
        if (digits.Length == 8) // XXXX-XXXX
          return digits.Substring(0, 4) + "-" + digits.Substring(4);
        else if (digits.Length == 10) // 0XX-XXX-XXXX
          return digits.Substring(0, 3) + "-" + digits.Substring(3, 3) + "-" + digits.Substring(6);
      }

      // 그 외는 숫자만 반환
      return digits;
    }

    /// <summary>
    /// 인쇄처리시 이름 마스킹(홍길동 -> 홍*동 처럼 가운데 자리 마스킹)
    /// </summary>
    /// <param name="name">Hangul 형식</param>
    public static string MaskName(string name)
    {
      // Null or empty names give "", never null.
      if (string.IsNullOrEmpty(name))
        return "";

      // All spaces are removed first, so the masked result has no spaces and its length counts
      // only non-space characters.
      string trimmed = name.Replace(" ", "");
      if (trimmed.Length == 0)
        return "";

      char[] raw = trimmed.ToCharArray();
      // Only the first character decides the style: a Hangul syllable (U+AC00 to U+D7A3) selects
      // Korean masking for names of five or more characters.
      bool isKorean = raw[0] >= 0xAC00 && raw[0] <= 0xD7A3;

      // 길이별 예외 처리
      if (trimmed.Length == 1) return trimmed;            // 한 자는 그대로
      // Two characters hide the second ("AB" → "A*") and three hide the middle ("ABC" → "A*C").
      if (trimmed.Length == 2) { raw[1] = '*'; return new string(raw); } // 한 자 가림
      if (trimmed.Length == 3) { raw[1] = '*'; return new string(raw); } // 한 자 가림
      // Four characters hide the second and fourth: "ABCD" → "A*C*".
      if (trimmed.Length == 4) { raw[1] = '*'; raw[3] = '*'; return new string(raw); } // 두 자 가림

      // 5자 이상
      if (isKorean)
      {
        // A five-character Korean name "가나다라마" becomes "가*다**": the second character and
        // everything from the fourth on are hidden.
        raw[1] = '*';
        for (int i = 3; i < raw.Length; i++) raw[i] = '*'; // 2번째 글자와 4번째 이후 가림
      }
      else
      {
        // Non-Korean names of five or more characters keep the first four: "Alexander" →
        // "Alex*****".
        for (int i = 4; i < raw.Length; i++) raw[i] = '*'; // Latin style
      }
      return new string(raw);
    }

    /// <summary>
    /// 인쇄처리시 전화번호 마스킹(010-1234-5678 -> 010-1234-****처럼 '하이픈 뒤 네 자리'만 가림)
    /// </summary>
    public static string MaskPhone(string phone)
    {
      // Removes hyphens and surrounding spaces, then hides the last four digits in a hyphenated
      // layout. Four digits or fewer become all asterisks, e.g. "12" → "**".
      if (string.IsNullOrEmpty(phone))
        return "";

      // 하이픈 제거 및 앞뒤 공백 제거
      string digits = phone.Replace("-", "").Trim();

      // 네 자리 이하는 전체 마스킹
      if (digits.Length <= 4)
        return new string('*', digits.Length);

      // 1로 시작하는 8자리 (대표번호 등)
      if (digits.Length == 8 && digits.StartsWith("1"))
        return digits.Substring(0, 4) + "-****";

      // 11자리 휴대전화
      if (digits.Length == 11)
        return digits.Substring(0, 3) + "-" + digits.Substring(3, 4) + "-" + "****";

      // "0212345678" gives "02-1234-****". Without the 02 prefix, ten digits such as "0311234567"
      // give "031-123-****".
      if (digits.Length == 10 && digits.StartsWith("02"))
        return "02-" + digits.Substring(2, 4) + "-" + "****";

      if (digits.Length == 10)
        return digits.Substring(0, 3) + "-" + digits.Substring(3, 3) + "-" + "****";

      // "021234567" gives "02-123-****". Lengths not handled above, e.g. seven digits "1234567",
      // fall through to "123-****".
      if (digits.Length == 9 && digits.StartsWith("02"))
        return "02-" + digits.Substring(2, 3) + "-****";

      // 그 외는 끝 4자리만 * 로 대체
      return digits.Substring(0, digits.Length - 4) + "-" + "****";
    }

    /// <summary>
    /// 인쇄처리시 주소 마스킹(읍/면/동/리/로/길 및 뒤따르는 번지까지만 표기 후 나머지 마스킹처리)
    /// 해당 패턴이 없으면 앞 60%만 표기
    /// </summary>
    /// <param name="addr">주소</param>
    /// <returns>마스킹된 주소</returns>
    public static string MaskAddress(string addr)
    {
      // Null or empty input gives "".
      if (string.IsNullOrEmpty(addr))
        return "";

      // The lazy prefix stops at the first 읍, 면, 동, 리, 로 or 길 anywhere in the string, plus any
      // digits after it. Everything past that is group 2. Example: "A시 B구 C로 12 D아파트" keeps "A시 B구
      // C로 12".
      var match = System.Text.RegularExpressions.Regex.Match(addr, @"(.*?(?:읍|면|동|리|로|길)\s*\d*)\s*(.*)");
      // Masking by pattern applies only when something follows the kept part. "C로 12" alone has an
      // empty rest, so it drops to the 60% rule.
      if (match.Success && !string.IsNullOrWhiteSpace(match.Groups[2].Value))
      {
        return match.Groups[1].Value.Trim() + " ****";
      }

      // 기본 - 60%만 노출
      int keep = (int)(addr.Length * 0.6);
      // 60% is truncated: a 10-character address keeps 6 characters, and a 1-character address
      // would keep 0, so at least one character is kept.
      if (keep < 1) keep = 1;
      // Both branches end with " ****", so the masked output always ends with that marker.
      return addr.Substring(0, keep) + " ****";
    }

  }
}
