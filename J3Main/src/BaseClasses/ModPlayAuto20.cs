/*
 * Wraps the PlayAuto 2.0 open API for one office at a time: it loads credentials and a stored
 * token from the playauto20_key row, gets a new token when the old one has expired or a reply
 * carries error_code E1020, and turns order, product, set, SKU and shop replies into DataTables
 * built from the empty-schema methods at the end of the class. Callers must load the key row
 * through RequestPlayAuto or isValidateToken before any request builder runs, because the builders
 * read PlayAuto20authInfo directly. Searches go through GetPlayAutoMallJson, which spaces calls
 * with a static lock and leaves the 429 flag and the last error in instance fields.
 * PlayAutoOrderSearchPages reads those fields to decide between halving the page, backing off and
 * failing. Write calls for stock, barcodes, orders and invoices send JSON directly, and the
 * remaining methods keep the local mapping tables in step through SQL built with SqlText and
 * SqlNum.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;

using MjLib.DB;
using MjWpfForms;

using DevExpress.Xpf.Editors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using J3Main.Properties;

namespace J3Main.BaseClasses {
	/// <summary>
	/// There is one shared instance. It holds the current office code, the loaded credentials and
	/// the last-call status fields, and no lock guards these instance fields, so concurrent
	/// searches on different threads share one m_bLastTooMany, m_nLastTotalCount and m_sLastError.
	/// </summary>
	public class ModPlayAuto20 {
		#region - Singleton -

		// CLR은 Thead-Safe에 대하여
		// 정적 클래스의 임의 접근을 막아준다
		static readonly Lazy<ModPlayAuto20> instance = new Lazy<ModPlayAuto20>(() => new ModPlayAuto20());
		/// <summary>
		/// Every caller gets the same object from the Lazy, so an office switch through
		/// RequestPlayAuto changes the credentials seen by every other user of Instance.
		/// </summary>
		public static ModPlayAuto20 Instance { get { return instance.Value; } }

		#endregion
		#region - 멤버필드 -

		/// <summary>
		/// Office code whose playauto20_key row is loaded. It goes into the WHERE clause of the key
		/// lookups and of UpdatePlayAuto20authToken, and changing it through RequestPlayAuto
		/// discards the cached credentials.
		/// </summary>
		int m_oCode;
		/// <summary>
		/// Null until a playauto20_key row is read. The request builders read Api_key and token
		/// from it with no null check, so one of the loading methods has to run first.
		/// </summary>
		public PlayAuto20Info PlayAuto20authInfo { get; private set; }

		// 전역 API 호출 간격 제한 (API 통신 레이어)
		// - 배송준비중 등 다계정을 호출하는 경우 일시적 호출량 많을 수 있으니 보수적 설정 필요
		const int API_MIN_INTERVAL_MS = 450;
		/// <summary>
		/// Static lock and timestamp used by WaitApiSlot. DateTime.MinValue means the first call of
		/// the process goes out without waiting.
		/// </summary>
		static readonly object m_oApiLock = new object();
		static DateTime m_dtLastApiCall = DateTime.MinValue;

		/// <summary>
		/// Only GetPlayAutoMallJson sets this, when its last call ended in HTTP 429, and it clears
		/// the flag at the start of each call. PlayAutoOrderSearchPages reads it to choose a timed
		/// retry instead of failing.
		/// </summary>
		bool m_bLastTooMany;
		/// <summary>
		/// Record total taken from the last order search reply and reset to 0 at the start of each
		/// search. A value of 0 means unknown and turns off the total-reached stop in
		/// PlayAutoOrderSearchPages.
		/// </summary>
		int m_nLastTotalCount;
		/// <summary>
		/// Text of the most recent failure. PlayAutoOrderSearchTotal clears it before each search,
		/// and PlayAutoOrderSearchPages searches it for the code E1017 and appends it to the error
		/// it reports.
		/// </summary>
		string m_sLastError = string.Empty;

		#endregion
		#region - 클래스: PlayAuto20Info -

		/// <summary>
		/// Credentials and token for one office row. When the stored expiry is NULL, exp_date keeps
		/// DateTime's default value, which is always earlier than now, so the next isValidateToken
		/// requests a new token.
		/// </summary>
		public class PlayAuto20Info {
			public string token { get; set; }
			public DateTime exp_date { get; set; }
			public int auth_type { get; set; }
			public string Mail_id { get; set; }
			public string Mail_pw { get; set; }
			public string auth_key { get; set; }
			public string Api_key { get; set; }
			public string Api_Type { get; set; }
		}

		#endregion

		#region - 생성자 -

		/// <summary>
		/// Private, so instances come only from the Lazy above.
		/// </summary>
		ModPlayAuto20() { }

		#endregion
		#region - 메서드: SQL 값 처리 -

		/// <summary>
		/// Escapes a value for a single-quoted SQL literal by doubling backslashes and single
		/// quotes; null becomes an empty string. Example: a'b\c becomes a''b\\c.
		/// </summary>
		static string SqlText(string _s) {
			return (_s ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// Turns text into an unquoted integer literal or the word NULL. 42 gives 42, and a value
		/// with surrounding spaces gives the bare number, because the default integer parse allows
		/// them. An empty string, null or 12a gives NULL. A comparison such as pcode = NULL matches
		/// no rows, so bad input empties the query rather than breaking its syntax.
		/// </summary>
		static string SqlNum(string _s) {
			long n;
			return long.TryParse(_s, out n) ? n.ToString() : "NULL";
		}

		#endregion
		#region - 메서드: RequestPlayAuto - 플레이오토 환경설정의 정보를 가져와 메인 페이지 접속 -

		/// <summary>
		/// Loads the key row for _oCode and reports whether credentials are available. When a row
		/// is found it returns true at once without checking the expiry; isValidateToken checks the
		/// token later, inside each request. When no row exists for a new code, isValidateToken
		/// retries with the logged-in user's office code. When the code is unchanged and the row
		/// has gone, the credentials loaded earlier stay in place and true is returned.
		/// </summary>
		public bool RequestPlayAuto(Database _db, int _oCode = 1) {
			// Clearing the cache on an office change stops one office's token from being sent for
			// another. With the same code, the old object survives until PlayAutoAppInfo replaces
			// it.
			if (_oCode != m_oCode) { PlayAuto20authInfo = null; }
			m_oCode = _oCode;
			PlayAutoAppInfo(_db, m_oCode);

			if (PlayAuto20authInfo != null) return true;

			return isValidateToken();
		}

		#endregion
		#region - 메서드: PlayAutoAppInfo - 창고관리 적용여부 확인 -

		/// <summary>
		/// Copies the first playauto20_key row for _oCode into a new PlayAuto20Info. A null table
		/// or zero rows leaves PlayAuto20authInfo as it was, which RequestPlayAuto relies on right
		/// after it sets the property to null.
		/// </summary>
		void PlayAutoAppInfo(Database _db, int _oCode = 1) {
			string sQuery = string.Format("SELECT mail_id, mail_pw, auth_key, token, sol_no, exp_date, api_key FROM playauto20_key WHERE ocode = {0}", _oCode);

			var dt = _db.GetDataTable(sQuery, true, false);
			if (dt == null) { return; }
			if (dt.Rows.Count < 1) { return; }

			PlayAuto20authInfo = new PlayAuto20Info();
			// The query selects mail_id but the row is read as Mail_id. DataTable column lookup by
			// name falls back to a case-insensitive match, so both spellings reach the same
			// column.
			PlayAuto20authInfo.Mail_id = dt.Rows[0]["Mail_id"].ToString();
			PlayAuto20authInfo.Mail_pw = dt.Rows[0]["Mail_pw"].ToString();
			PlayAuto20authInfo.auth_key = dt.Rows[0]["auth_key"].ToString();

			PlayAuto20authInfo.Api_key = dt.Rows[0]["api_key"].ToString();

			if (dt.Rows[0]["token"].ToString() != string.Empty) {
				PlayAuto20authInfo.token = dt.Rows[0]["token"].ToString();
			}

			if (dt.Rows[0]["exp_date"] != DBNull.Value) {
				PlayAuto20authInfo.exp_date = (DateTime)dt.Rows[0]["exp_date"];
			}
		}

		/// <summary>
		/// Reports whether playauto20_key has any row at all, passing an empty filter to
		/// GetRowCount. It looks neither at the current office code nor at whether the token is
		/// valid.
		/// </summary>
		public bool CheckApiYn(Database _db) {
			if (_db.GetRowCount("playauto20_key", "", false) > 0) { return true; }

			return false;
		}

		#endregion

		#region - 메서드: RequestAccessToken - "인증정보" 조합 -

		/// <summary>
		/// Requests a new token and stores it. _type 0 requires email and password, 1 requires the
		/// solution key, and any other value skips both checks and sends the key field. On a JSON
		/// array reply it keeps the first element's token, sets the expiry locally to now plus 23
		/// hours 59 minutes and updates the row for m_oCode. On an object reply it shows the first
		/// message. Validation and network failures show a dialog and return false.
		/// PlayAuto20authInfo must already be loaded, because its Api_key goes into the header.
		/// </summary>
		public bool RequestAccessToken(int _type, string _email, string _password, string _authkey) {
			// Sets the ServicePointManager protocol flags before the connection opens. The setting
			// is static, so it also applies to every later request in the process.
			ServicePointManager.SecurityProtocol = (SecurityProtocolType)0x3FF0;

			// 1. 연동 인증정보 확인
			if (_type == 0) {
				if (string.IsNullOrEmpty(_email) || string.IsNullOrEmpty(_password)) {
					MessageBox.Show("플레이오토2.0 이메일 또는 암호를 입력하지 않았습니다. 환경설정에서 이메일, 암호, 인증방식을 확인하세요.\n※현재 인증방식: 이메일");
					return false;
				}
			}
			if (_type == 1) {
				if (string.IsNullOrEmpty(_authkey)) {
					MessageBox.Show("플레이오토2.0 솔루션 인증키를 입력하지 않았습니다. 환경설정에서 솔루션 인증키, 인증방식을 확인하세요.\n※현재 인증방식: 솔루션 인증키");
					return false;
				}
			}

			// 2. API확인
			var request = (HttpWebRequest)WebRequest.Create("https://openapi.playauto.io/api/auth");
			request.Method = "POST";
			request.ContentType = "application/json";
			// HTTP header names are case-insensitive, so this lower-case x-api-key matches the
			// X-API-KEY used by the other requests.
			request.Headers.Add("x-api-key", PlayAuto20authInfo.Api_key);

			var objParams = new JObject();
			// Only type 0 sends email and password; every other type sends authentication_key.
			if (_type == 0) {
				objParams.Add("email", _email);
				objParams.Add("password", _password);
			}
			else {
				objParams.Add("authentication_key", _authkey);
			}

			string postData = objParams.ToString();
			string result = string.Empty;

			// 2-1. API접속하여 통신
			try {
				// Disposing the writer flushes the JSON and closes the request stream, which has
				// to happen before GetResponse sends the request.
				using (var writer = new StreamWriter(request.GetRequestStream())) {
					writer.Write(postData);
				}

				using (var response = (HttpWebResponse)request.GetResponse()) {
					using (var stream = new StreamReader(response.GetResponseStream())) {
						// HttpWebRequest throws WebException for error statuses, so this branch
						// only sees success codes. A success code other than 200, such as 204,
						// leaves result empty.
						if (response.StatusCode == HttpStatusCode.OK) {
							result = stream.ReadToEnd();
						}
						else {
							HttpStatusCode status = response.StatusCode;
							MessageBox.Show(status.ToString() + " : 오류로 인증되지 않았습니다.");
						}
					}
				}
			}
			catch (WebException wex) {
				// Starts from the exception message. When the server answered, it replaces that
				// with the numeric status and description and then reads the body. If reading the
				// body throws, the message-only text is kept.
				string sCallInfo = wex.Message;
				string sBody = string.Empty;
				try {
					var resp = wex.Response as HttpWebResponse;
					if (resp != null) {
						int status = (int)resp.StatusCode;
						sCallInfo = status.ToString() + " " + resp.StatusDescription;
						using (var stream = resp.GetResponseStream())
						using (var reader = new StreamReader(stream)) {
							sBody = reader.ReadToEnd();
						}
					}
				}
				catch { /* 기존 포맷 유지 */ }

				// Keeps at most 300 characters of the body, so a 1000-character error page adds
				// only its first 300 characters to m_sLastError and the dialog.
				if (sBody.Length > 300) sBody = sBody.Substring(0, 300);
				m_sLastError = "플레이오토 인증 통신오류: " + sCallInfo + (sBody != string.Empty ? "\n" + sBody : string.Empty);

				// 상세(응답본문 등) 팝업 표시
				string sDetails = "플레이오토 인증 요청 중 통신오류가 발생했습니다.\n\n" + sCallInfo;
				if (sBody != string.Empty) sDetails += "\n" + sBody;
				// A 403 reply also gets a hint to check the allowed IP list, the API key and the
				// paid add-on status.
				if (wex.Response is HttpWebResponse && ((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.Forbidden) {
					sDetails += "\n\n※ 플레이오토 허용 IP 설정, API키, 부가서비스 결제상태를 확인하세요.";
				}
				MessageBox.Show(sDetails, "플레이오토 인증 오류", MessageBoxButton.OK);
				return false;
			}

			// 3-1. 결과YES
			if(result.TrimStart().StartsWith("[")) {
				var xResult = JArray.Parse(result);
				PlayAuto20authInfo.token = xResult[0]["token"].ToString();
				// The expiry is computed locally, not read from the reply. isValidateToken
				// compares it with DateTime.Now, so both sides use local time.
				PlayAuto20authInfo.exp_date = DateTime.Now.AddHours(23).AddMinutes(59);
				// Saves through GVar.Db with the current m_oCode, not through a database passed by
				// the caller.
				UpdatePlayAuto20authToken(GVar.Db);
				return true;
			}
			// 3-2. 결과NO
			else {
				// Reads the error object's messages array and shows only its first entry; an empty
				// array shows the prefix alone.
				var xResult = JObject.Parse(result);

				// 2019-03-13 메세지 가져오는 부분 임시 조정
				JArray sArrMessage = (JArray)xResult["messages"];
				string sMessages = (sArrMessage.Count > 0) ? (string)sArrMessage[0] : string.Empty;

				MessageBox.Show("에러 발생: " + sMessages, "플레이오토 인증 오류", MessageBoxButton.OK);
				return false;
			}
		}

		#endregion
		#region - 메서드: isValidateToken - "획득한 토큰" 검증 -

		/// <summary>
		/// Makes sure a usable token is in memory. With nothing loaded, it switches m_oCode to the
		/// logged-in office and loads that row; with no row it returns false. An expired token
		/// triggers RequestAccessToken with the auth mode from configuration. Otherwise it re-reads
		/// token and exp_date from the stored row, so a token saved to the row since the last load
		/// is used for the next request.
		/// </summary>
		public bool isValidateToken() {
			if (PlayAuto20authInfo == null) { m_oCode = GVar.LoginUser.OfficeCode; PlayAutoAppInfo(GVar.Db, m_oCode); }
			if (PlayAuto20authInfo == null) { return false; }
			// An exp_date left at its default, or one set 23 hours 59 minutes earlier by
			// RequestAccessToken, makes this true and leads to a new token.
			if (DateTime.Now > PlayAuto20authInfo.exp_date) {
				// A missing configuration value defaults to 0, the email and password mode.
				return RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key);
			}

			string sQuery = string.Empty;
			sQuery = " SELECT mail_id, mail_pw, auth_key, token, sol_no, exp_date, api_key FROM playauto20_key WHERE ocode =" + m_oCode;
			DataRow dr = GVar.Db.GetDataRow(sQuery);
			if (dr != null) {
				PlayAuto20authInfo.token = dr["token"].ToString();
				PlayAuto20authInfo.exp_date = Convert.ToDateTime(dr["exp_date"]);
			} else { return false; }
			return true;
		}

		#endregion
		#region - 메서드: GetPlayAutoURLParam - "URL과 파라메타" 조합 -

		/// <summary>
		/// Sends a GET to _sURL with _sParam appended, such as the order URL plus a uniq value, and
		/// parses the reply as one JSON object. isValidateToken runs for its side effect of loading
		/// or renewing the token, and the request goes out whatever it returns. This path does not
		/// wait on WaitApiSlot, and network or parse exceptions reach the caller.
		/// </summary>
		JObject GetPlayAutoURLParam(string _sURL, string _sParam) {
			ServicePointManager.SecurityProtocol = (SecurityProtocolType)0x3FF0;
			isValidateToken();

			var request = (HttpWebRequest)WebRequest.Create(_sURL + _sParam);
			request.Method = "GET";
			request.ContentType = "application/json";
			request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");
			request.Headers.Add("Authorization", "Token " + PlayAuto20authInfo.token);
			string result = string.Empty;

			using (var response = request.GetResponse()) {
				using (var stream = response.GetResponseStream()) {
					using (var reader = new StreamReader(stream)) {
						result = reader.ReadToEnd();
						return JObject.Parse(result);
					}
				}
			}
		}

		#endregion
		#region - 메서드: GetPlayAutoMallJsonArray - "Json데이터" 조합 -

		/// <summary>
		/// Sends a request with the given method and parses the reply as a JSON array. Like
		/// GetPlayAutoURLParam, it renews the token first, skips the call spacing and lets
		/// exceptions reach the caller.
		/// </summary>
		JArray GetPlayAutoMallJsonArray(string _reqURL, string _sMethod, JObject _jParam) {
			ServicePointManager.SecurityProtocol = (SecurityProtocolType)0x3FF0;
			isValidateToken();

			var request = (HttpWebRequest)WebRequest.Create(_reqURL);
			request.Method = _sMethod;
			request.ContentType = "application/json";
			request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");
			request.Headers.Add("Authorization", "Token " + PlayAuto20authInfo.token);

			string result = string.Empty;

			using (var response = request.GetResponse()) {
				using (var stream = response.GetResponseStream()) {
					using (var reader = new StreamReader(stream)) {
						result = reader.ReadToEnd();
						// An empty body returns null before JArray.Parse is called.
						if (result.Equals(string.Empty)) { return null; }
						return JArray.Parse(result);
					}
				}
			}
		}

		/// <summary>
		/// Central throttled search call. It renews the token and returns null if that fails, waits
		/// for the shared 450 ms slot, posts _jParam to the endpoint chosen by _searchtype, and
		/// returns the reply as one JSON object. Null can mean an empty reply, a 429, or another
		/// WebException recorded in m_sLastError; callers tell these apart through m_bLastTooMany
		/// and m_sLastError. A reply that is not valid JSON throws to the caller.
		/// </summary>
		JObject GetPlayAutoMallJson(JObject _jParam, string _searchtype = "order") {
			if (!isValidateToken()) return null;

			ServicePointManager.SecurityProtocol = (SecurityProtocolType)0x3FF0;

			// 전역 API 호출 간격 준수 (lock 내부에서 완전히 throttle 수행)
			WaitApiSlot();
			// Cleared before every call, so a 429 from an earlier call cannot make a caller retry
			// after an unrelated failure.
			m_bLastTooMany = false;

			string sURL = string.Empty;
			string sMethod = string.Empty;
			// Each supported type maps to one POST endpoint: order search, product listing, set
			// listing or SKU stock listing. The order search methods use the default, order.
			switch (_searchtype) {
				case "order":
					sURL = "https://openapi.playauto.io/api/orders";
					sMethod = "POST";
					break;
				case "prod":
					sURL = "https://openapi.playauto.io/api/product/online/list/v1.2";
					sMethod = "POST";
					break;
				case "set":
					sURL = "https://openapi.playauto.io/api/stock/sets";
					sMethod = "POST";
					break;
				case "sku":
					sURL = "https://openapi.playauto.io/api/stock/list/v1.2";
					sMethod = "POST";
					break;
			}

			var request = (HttpWebRequest)WebRequest.Create(sURL);
			request.Method = sMethod;
			request.ContentType = "application/json";
			request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");
			request.Headers.Add("Authorization", "Token " + PlayAuto20authInfo.token);
			// Five minutes in milliseconds. It applies to getting the request stream and to
			// waiting for the response.
			request.Timeout = 300000;

			string postData = _jParam.ToString();
			string result = string.Empty;

			try {
				using (var writer = new StreamWriter(request.GetRequestStream())) {
					writer.Write(postData);
				}
				using (var response = (HttpWebResponse)request.GetResponse()) {
					using (var stream = new StreamReader(response.GetResponseStream())) {
						if (response.StatusCode == HttpStatusCode.OK) {
							result = stream.ReadToEnd();
						}
						// A success status other than 200 and an empty body both end here as null,
						// with neither the 429 flag nor m_sLastError set.
						if (result.Equals(string.Empty)) { return null; }

						// A reply wrapped in an array is unwrapped to its first object. TrimStart
						// and TrimEnd remove every leading '[' and trailing ']', so [{"a":1}]
						// becomes {"a":1} before JsonFinialCheck is applied.
						if (result.Length > 1) {
							if (result.Substring(0, 1) == "[" && result.Substring(result.Length - 1, 1) == "]") {
								result = JsonFinialCheck(result.TrimStart(new char[1] { '[' }).TrimEnd(new char[1] { ']' }));
							}
						}

						return JObject.Parse(result);
					}
				}
			}
			catch(WebException wex) {
				var resp = wex.Response as HttpWebResponse;
				// Only a 429 counts as the rate limit. Its null return leaves m_sLastError
				// untouched, so the caller's retry logic sees only the flag.
				bool bTooMany = resp != null && resp.StatusCode == (HttpStatusCode)429;
				// Closing the error response releases the underlying connection before returning.
				if (wex.Response != null) { wex.Response.Close(); }
				if(bTooMany) {
					m_bLastTooMany = true;
					return null;
				}
				m_sLastError = "플레이오토 통신오류: " + wex.Message;
				return null;
			}
		}

		// lock 내부에서 호출되므로 대기 시간 계산 전체가 하나의 원자적 구간이 된다
		// → 전체 호출 전역 간격 450ms 보장
		static void WaitApiSlot() {
			lock(m_oApiLock) {
				double dElapsed = (DateTime.Now - m_dtLastApiCall).TotalMilliseconds;
				// Example: if the previous caller was released 100 ms ago, the wait is 350 ms;
				// after 600 ms the value is negative and there is no sleep. The cast truncates, so
				// a wait of 349.7 ms sleeps 349 ms.
				double dWait = API_MIN_INTERVAL_MS - dElapsed;
				if(dWait > 0) Thread.Sleep((int)dWait);
				// Stamped after any sleep, so the next caller measures from the moment this one
				// was released.
				m_dtLastApiCall = DateTime.Now;
			}
		}

		// 커스텀 페이지네이션 조회 (사용자가 설정한 최대량 전체 조회) ================
		// _nMaxCount: 최대 조회량(limit). 내부적으로 페이지 크기로 나눠 연속 호출(offset=start)한다.
		// - HTTP 429(API호출제한)는 별도로 감지해 잠시 대기 후 같은 페이지 재시도 (데이터 누락 방지)
		// - E1017 오류는 페이지 크기를 절반(최소 100)으로 줄여 재시도
		// - 마지막 페이지가 페이지 크기 미만이거나 API 전체 건수에 도달하면 종료

		/// <summary>검색기간내 주문 전체 조회 - 모든 페이지를 하나의 DataTable로 합침</summary>
		public DataTable PlayAutoOrderSearchTotalAll(string _sDateType, string _sStartDate, string _sEndDate,
	string _sSiteInfo, string _sSearchKey, string _sSearchWord,
	string _sSearchType, string[] _sOrderStatus,
	int _nMaxCount, out string _sError) {

			// Merges all pages into one table. The first non-empty page supplies the schema
			// through Clone, and ImportRow copies each row into the merged table. If the search
			// succeeds but no page has rows, dtAll stays null and null is returned, the same value
			// as a failure; only in that case is _sError empty. No cancel callback is passed, so
			// the loop runs to its normal end.
			DataTable dtAll = null;

			bool bOk = PlayAutoOrderSearchPages(_sDateType, _sStartDate, _sEndDate, _sSiteInfo, _sSearchKey, _sSearchWord,
				_sSearchType, _sOrderStatus, _nMaxCount,
				(dtPage, nTotal) => {
					if (dtAll == null) dtAll = dtPage.Clone();
					foreach (DataRow dr in dtPage.Rows) dtAll.ImportRow(dr);
					return true;
				}, null, out _sError);

			if (!bOk) { return null; }
			return dtAll;
		}

		/// <summary>커스텀 페이지네이션 조회 - 페이지 단위 콜백 + 취소 대응</summary>
		/// <param name="_onPage">페이지 1건 수신 콜백. false 반환 시 조회 중단</param>
		/// <param name="_isCancel">취소 여부 폴링 콜백 (null 가능)</param>
		public bool PlayAutoOrderSearchPages(string _sDateType, string _sStartDate, string _sEndDate,
			string _sSiteInfo, string _sSearchKey, string _sSearchWord,
			string _sSearchType, string[] _sOrderStatus,
			int _nMaxCount, Func<DataTable, int, bool> _onPage, Func<bool> _isCancel, out string _sError) {

			// Pages start at 2000 rows. An E1017 failure halves this value, and it stays reduced
			// for every later page of the same search. Example for _nMaxCount 4500 with no
			// failures: requests cover start 0 length 2000, start 2000 length 2000, then start
			// 4000 length 500.
			int nPageSize = 2000;
			_sError = string.Empty;

			// Holds the uniq values seen across all pages. A row whose uniq already appeared, on
			// an earlier page or earlier on the same page, is dropped before the page reaches
			// _onPage.
			var seen = new HashSet<string>();
			int nStart = 0;

			while (nStart < _nMaxCount) {
				// Cancellation is checked once per page and counts as success, so callers get true
				// with only the pages delivered so far.
				if (_isCancel != null && _isCancel()) return true; // 사용자 취소 - 완료 처리(부분조회)

				// The last request is cut to the remaining quota: with _nMaxCount 4500 and nStart
				// 4000, nLength is 500.
				int nLength = Math.Min(nPageSize, _nMaxCount - nStart);

				DataTable dtPage = null;
				// 1차 시도 + 실패 시 재시도(API호출제한 429 대기 → 페이지 크기 축소)
				int nRetry = 0;
				while (true) { // 무한재시도 방지: 재시도 4회 한계
					// Every retry asks for the same start and length, so a retry never skips rows.
					dtPage = PlayAutoOrderSearchTotal(_sDateType, _sStartDate, _sEndDate, _sSiteInfo, _sSearchKey, _sSearchWord,
						_sSearchType, _sOrderStatus, nStart, nLength, false, "wdate asc"); // 오름차순 정렬로 조회
					if (dtPage != null) break;

					// E1017 오류는 페이지 크기를 절반으로 줄여 재시도, 429(API호출제한)는 대기 후 재시도, 그 외는 실패 처리
					if (!m_bLastTooMany && nPageSize > 100
						&& (m_sLastError != null && m_sLastError.IndexOf("e1017", StringComparison.OrdinalIgnoreCase) >= 0)) {
						// Halving from 2000 gives 1000, 500, 250, 125, then 62, which is raised to
						// 100. At 100 the nPageSize > 100 test fails, so a further E1017 falls
						// through to the general error path.
						nPageSize = Math.Max(100, nPageSize / 2);
						nLength = Math.Min(nPageSize, _nMaxCount - nStart);
						continue; // 축소재시도는 429대기 시도횟수에 포함하지 않음
					}
					// Any null result that has no 429 flag and is not a shrinkable E1017 ends the
					// whole search with false, after whatever pages _onPage already received.
					if (!m_bLastTooMany) {
						_sError = "주문조회 중 오류가 발생했습니다.";
						if (!string.IsNullOrEmpty(m_sLastError)) _sError += "\n\n" + m_sLastError;
						return false;
					}
					if (nRetry >= 4) { // API호출제한 HTTP429 재시도 루프방지(최대 1+2+4+8=15초 대기 후 실패처리)
						_sError = "플레이오토 API 호출제한(429)으로 조회에 실패했습니다.\n잠시 후 다시 조회해 주세요.\n(하루 호출한도 초과 또는 다른 PC/프로그램에서 호출중일 수 있습니다.)";
						return false;
					}
					// nRetry counts only the 429 waits on the current page and restarts at 0 on
					// the next page. Each request inside this loop still goes through the 450 ms
					// spacing.
					if (!SleepCancelable(1000 * (1 << nRetry), _isCancel)) return true; // 1s → 2s → 4s → 8s 대기, 사용자 취소 시 완료처리
					nRetry++;
				}

				// Counted before duplicates are removed, so a page made entirely of repeats still
				// counts as full and does not end the loop early.
				int nRows = dtPage.Rows.Count;

				// uniq 단위 중복 제거
				List<DataRow> dupList = null;
				foreach (DataRow dr in dtPage.Rows) {
					string uniq = dr["uniq"].ToString();
					if (seen.Contains(uniq)) {
						if (dupList == null) dupList = new List<DataRow>();
						dupList.Add(dr);
						continue;
					}
					seen.Add(uniq);
				}
				// Rows are collected first and removed afterwards, because removing from Rows
				// while enumerating it throws InvalidOperationException.
				if (dupList != null) foreach (DataRow dr in dupList) dtPage.Rows.Remove(dr);

				// The offset moves by the requested length, not by the rows kept, because start is
				// a position in the server's result list.
				nStart += nLength; // 다음 페이지 시작 위치

				// A page left empty after deduplication is not passed to _onPage.
				if (dtPage.Rows.Count > 0) {
					// The second argument is the total from the page just fetched. If the callback
					// returns false, the search ends as a success.
					if (_onPage != null && !_onPage(dtPage, m_nLastTotalCount)) return true;
				}

				// A short page ends the loop: with nLength 2000 and 1200 rows returned, there is
				// nothing more to fetch.
				if (nRows < nLength) break;                                       // 마지막 페이지
				// With a reported total of 3000, nStart is 4000 after the second 2000-row page,
				// and the loop stops without asking for a third page.
				if (m_nLastTotalCount > 0 && nStart >= m_nLastTotalCount) break;  // API전체 건수 도달
			}

			return true;
		}

		// 취소 폴링 대기 (200ms 단위로 취소 확인)
		static bool SleepCancelable(int _nMs, Func<bool> _isCancel) {
			// Sleeps in slices of at most 200 ms and checks _isCancel before each slice, so a
			// cancel is seen within about 200 ms. Example: 1500 ms runs seven 200 ms slices and
			// one 100 ms slice. Returns false when cancelled and true after the full wait; with a
			// null callback it is a plain sleep.
			int nSlept = 0;
			while (nSlept < _nMs) {
				if (_isCancel != null && _isCancel()) return false; // 취소
				int nStep = Math.Min(200, _nMs - nSlept);
				Thread.Sleep(nStep);
				nSlept += nStep;
			}
			return true;
		}

		/// <summary>
		/// Keeps characters up to and including the '}' that closes the first object and drops the
		/// rest. Example: {"a":{"x":1}},{"b":2} becomes {"a":{"x":1}}. A result whose first object
		/// is not closed is returned whole.
		/// </summary>
		static string JsonFinialCheck(string msg) {
			return ModPlayAuto.JsonFinialCheck(msg);
		}
		/// <summary>
		/// Sends _sData as a PATCH to the product endpoint with only the API key header; no
		/// Authorization token, token renewal or call spacing is applied here. The body is encoded
		/// to UTF-8 bytes first, so ContentLength is a byte count: one Hangul character is one char
		/// but three bytes. A success status other than 200, or an empty body, returns null;
		/// exceptions reach the caller.
		/// </summary>
		public JObject UpdatePlayAutoMallJson(string _sData) {
			var request = (HttpWebRequest)WebRequest.Create("https://playauto-api.playauto.co.kr/emp/v1/prods");
			request.Method = "PATCH";
			request.ContentType = "application/json; charset=UTF-8;";
			request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");

			byte[] sendData = UTF8Encoding.UTF8.GetBytes(_sData);
			request.ContentLength = sendData.Length;
			using (Stream sendStream = request.GetRequestStream()) {
				sendStream.Write(sendData, 0, sendData.Length);
			}

			string result = string.Empty;
			using (var response = (HttpWebResponse)request.GetResponse()) {
				using (var stream = new StreamReader(response.GetResponseStream())) {
					if (response.StatusCode == HttpStatusCode.OK) {
						result = stream.ReadToEnd();
					}
					if (result.Equals(string.Empty)) { return null; }

					if (result.Length > 1) {
						if (result.Substring(0, 1) == "[" && result.Substring(result.Length - 1, 1) == "]") {
							result = JsonFinialCheck(result.TrimStart(new char[1] { '[' }).TrimEnd(new char[1] { ']' }));
						}
					}

					return JObject.Parse(result);
				}
			}
		}

		#endregion


		#region - 메서드: PlayAutoSyncProdSearch - 계정의 상품을 매핑함(상품코드로 조회) -

		/// <summary>
		/// Looks up one listing by its seller code (c_sale_cd equal to _prod_no) and returns a
		/// one-row table in the product schema. It returns an empty table when the code is blank,
		/// the call returns nothing or nothing matches, so callers cannot tell a failed call from a
		/// missing product. Option columns are filled only when _sku_cd is non-empty and matches an
		/// option. Exceptions return null, with a dialog only when _bMsgYn is set.
		/// </summary>
		public DataTable PlayAutoSyncProdSearch(string _prod_no, string _prod_name, string _sku_cd, bool _bMsgYn = false) {
			try {
				DataTable dt = null;
				// A copy of a newly built empty table, so it carries the schema and no rows.
				dt = GetPlayAutoProdSearchEmptyTable().Copy();

				if (_prod_no == string.Empty) { return dt; }

				JObject jToken = new JObject();

				JObject jParam = new JObject();
				string sapitype = "prod";

				// A fixed, wide date window is sent, so only the seller code limits the search.
				jParam.Add("sdate", "2000-01-01");
				jParam.Add("edate", "2040-12-31");
				jParam.Add("search_key", "c_sale_cd");
				jParam.Add("search_word", _prod_no);

				sapitype = "prod";
				jToken = GetPlayAutoMallJson(jParam, sapitype);

				if (jToken == null) { return dt; }

				// An ol_count of 0 means no listing matched, and the empty table is returned.
				if (GMod.ConvertToInt(jToken["ol_count"]) == 0) {
					return dt;
				}

				// results is read as an object keyed by the searched code. Only the first entry
				// under that key is used; any other listings for the same code are ignored.
				var xToken = jToken["results"][_prod_no].FirstOrDefault();
				if (xToken == null) {
					return dt;
				}
				// SelectToken returns null for a missing options or prod_noti_data key, and the
				// checks below rely on that.
				var xoptions = xToken.SelectToken("options");
				var xprod_noti_data = xToken.SelectToken("prod_noti_data");

				DataRow dr = dt.NewRow();
				dr["sol_no"] = xToken["sol_no"].ToString();
				dr["ol_shop_no"] = xToken["ol_shop_no"].ToString();
				dr["c_sale_cd"] = xToken["c_sale_cd"].ToString();
				dr["shop_cd"] = xToken["shop_cd"].ToString();
				dr["shop_name"] = xToken["shop_name"].ToString();
				dr["shop_id"] = xToken["shop_id"].ToString();
				dr["template_no"] = xToken["template_no"].ToString();
				dr["shop_sale_name_addcontent_no"] = xToken["shop_sale_name_addcontent_no"].ToString();
				dr["addcontent_no"] = xToken["addcontent_no"].ToString();
				dr["shop_sale_name"] = xToken["shop_sale_name"].ToString();
				dr["sale_status"] = xToken["sale_status"].ToString();
				dr["sale_cnt_limit"] = GMod.ConvertToInt(xToken["sale_cnt_limit"]);
				dr["sale_price"] = GMod.ConvertToInt(xToken["sale_price"].ToString());
				dr["cost_price"] = GMod.ConvertToInt(xToken["cost_price"].ToString());
				dr["supply_price"] = GMod.ConvertToInt(xToken["supply_price"].ToString());
				dr["street_price"] = GMod.ConvertToInt(xToken["street_price"].ToString());
				dr["opt_type"] = xToken["opt_type"].ToString();
				dr["input_opt_names"] = xToken["input_opt_names"].ToString();
				dr["tax_type"] = xToken["tax_type"].ToString();
				dr["ship_price_type"] = xToken["ship_price_type"].ToString();
				dr["ship_price"] = GMod.ConvertToInt(xToken["ship_price"].ToString());
				dr["shop_sale_no"] = xToken["shop_sale_no"].ToString();
				dr["sale_img1"] = xToken["sale_img1"].ToString();
				dr["sale_img2"] = xToken["sale_img2"].ToString();
				dr["sale_img3"] = xToken["sale_img3"].ToString();
				dr["sale_img4"] = xToken["sale_img4"].ToString();
				dr["sale_img5"] = xToken["sale_img5"].ToString();
				dr["sale_img6"] = xToken["sale_img6"].ToString();
				dr["sale_img7"] = xToken["sale_img7"].ToString();
				dr["sale_img8"] = xToken["sale_img8"].ToString();
				dr["sale_img9"] = xToken["sale_img9"].ToString();
				dr["sale_img10"] = xToken["sale_img10"].ToString();
				dr["sale_img11"] = xToken["sale_img11"].ToString();
				dr["detail_desc"] = xToken["detail_desc"].ToString();
				dr["keywords"] = xToken["keywords"].ToString();
				dr["model"] = xToken["model"].ToString();
				dr["model_no"] = xToken["model_no"].ToString();
				dr["brand"] = xToken["brand"].ToString();
				dr["maker"] = xToken["maker"].ToString();
				dr["wdate"] = xToken["wdate"].ToString();
				dr["mdate"] = xToken["mdate"].ToString();
				dr["std_ol_yn"] = xToken["std_ol_yn"].ToString();

				if (xoptions != null) {
					if (xoptions.Count() > 0) {
						if (_sku_cd != string.Empty) {
							// The filter must match at most one option. Newtonsoft's SelectToken
							// throws when a path returns several tokens, and the catch below then
							// returns null. The same filter runs again for each copied field.
							if (xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]") != null) {
								dr["opt_sale_opt_seq"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["sale_opt_seq"].ToString();
								dr["opt_deal_type"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["deal_type"].ToString();
								dr["opt_opt_sort1"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_sort1"].ToString();
								dr["opt_opt_sort2"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_sort2"].ToString();
								dr["opt_opt_sort3"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_sort3"].ToString();
								dr["opt_opt_name1"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_name1"].ToString();
								dr["opt_opt_name2"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_name2"].ToString();
								dr["opt_opt_name3"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_name3"].ToString();
								dr["opt_opt_status"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_status"].ToString();
								dr["opt_add_item_name"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["add_item_name"].ToString();
								dr["opt_add_item_opt_name"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["add_item_opt_name"].ToString();
								dr["opt_opt_add_price"] = GMod.ConvertToInt(xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["opt_add_price"].ToString());
								dr["opt_prod_no"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["prod_no"].ToString();
								dr["opt_sku_cd"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["sku_cd"].ToString();
								dr["opt_prod_name"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["prod_name"].ToString();
								dr["opt_stock_cd"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["stock_cd"].ToString();
								dr["opt_stock_cnt"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["stock_cnt"].ToString();
								dr["opt_model_no"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["model_no"].ToString();
								dr["opt_pack_unit"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["pack_unit"].ToString();
								dr["opt_depot_no"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["depot_no"].ToString();
								dr["opt_set_cd"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["set_cd"].ToString();
								dr["opt_set_name"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["set_name"].ToString();
								dr["opt_set_sale_price"] = xoptions.SelectToken("[?(@.sku_cd == '" + _sku_cd + "')]")["set_sale_price"].ToString();

							}
						}
					}
				}

				// 상품구분 Key in
				if (xprod_noti_data != null) {
					if (xprod_noti_data.Count() > 0) {
						// prod_noti_data is indexed directly, so these three keys must exist
						// whenever the object is non-empty.
						dr["infoCode"] = xprod_noti_data["infoCode"].ToString();
						dr["infoName"] = xprod_noti_data["infoName"].ToString();
						dr["infoDetail"] = xprod_noti_data["infoDetail"].ToString();
					}
				}

				// 갯수
				dr["ol_count"] = jToken["ol_count"].ToString();
				dr["normal_count"] = jToken["normal_count"].ToString();

				dt.Rows.Add(dr);

				return dt;
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message); }
			}
			return null;
		}

		#endregion
		#region - 메서드: PlayAutoProdSearchTotal - 계정의 상품조회 -

		/// <summary>
		/// Runs a product listing search with the caller's parameters and flattens every listing
		/// under every key of results into rows. A null reply returns null; an exception shows its
		/// message in a dialog and also returns null.
		/// </summary>
		public DataTable PlayAutoProdSearchTotal(JObject _jParam) {
			try {
				DataTable dt = null;
				JObject jToken = new JObject();

				jToken = GetPlayAutoMallJson(_jParam, "prod");
				if (jToken == null) { return null; }

				// results is an object whose members each hold an array of listings; ToArray
				// yields those members.
				var resultsToken = jToken["results"].ToArray();

				// 2019-03-08 추가 시작
				dt = GetPlayAutoProdSearchEmptyTable().Copy();

				foreach (var jVal in resultsToken) {
					// FirstOrDefault on a member returns its value, the listing array, which is
					// then walked by index.
					int cnt = jVal.FirstOrDefault().Count();
					for (int i = 0; i < cnt; i++) {
						var xToken = jVal.FirstOrDefault()[i];
						DataRow dr = dt.NewRow();
						dr["sol_no"] = GMod.ConvertToInt(xToken["sol_no"]);
						dr["ol_shop_no"] = GMod.ConvertToInt(xToken["ol_shop_no"].ToString());
						dr["c_sale_cd"] = xToken["c_sale_cd"].ToString();
						dr["shop_cd"] = xToken["shop_cd"].ToString();
						dr["shop_name"] = xToken["shop_name"].ToString();
						dr["shop_id"] = xToken["shop_id"].ToString();

						// Example: shop_name ShopA with shop_id abc gives ShopA(abc); an empty
						// shop_id gives just ShopA.
						string shopinfo = xToken["shop_name"].ToString() + (xToken["shop_id"].ToString() == "" ? "" : "(" + xToken["shop_id"].ToString() + ")");
						dr["shop_info"] = shopinfo;

						dr["template_no"] = GMod.ConvertToInt(xToken["template_no"].ToString());
						dr["shop_sale_name_addcontent_no"] = xToken["shop_sale_name_addcontent_no"].ToString();
						dr["addcontent_no"] = xToken["addcontent_no"].ToString();
						dr["shop_sale_name"] = xToken["shop_sale_name"].ToString();
						dr["sale_status"] = xToken["sale_status"].ToString();
						dr["sale_cnt_limit"] = GMod.ConvertToInt(xToken["sale_cnt_limit"]);
						dr["sale_price"] = GMod.ConvertToDouble(xToken["sale_price"].ToString());
						dr["cost_price"] = GMod.ConvertToDouble(xToken["cost_price"].ToString());
						dr["supply_price"] = GMod.ConvertToDouble(xToken["supply_price"].ToString());
						dr["street_price"] = GMod.ConvertToDouble(xToken["street_price"].ToString());
						dr["opt_type"] = xToken["opt_type"].ToString();
						dr["input_opt_names"] = xToken["input_opt_names"].ToString();
						dr["tax_type"] = xToken["tax_type"].ToString();
						dr["ship_price_type"] = xToken["ship_price_type"].ToString();
						dr["ship_price"] = xToken["ship_price"].ToString();
						dr["shop_sale_no"] = xToken["shop_sale_no"].ToString();
						dr["sale_img1"] = xToken["sale_img1"].ToString();
						dr["detail_desc"] = xToken["detail_desc"].ToString();
						dr["keywords"] = xToken["keywords"].ToString();
						dr["model"] = xToken["model"].ToString();
						dr["model_no"] = xToken["model_no"].ToString();
						dr["brand"] = xToken["brand"].ToString();
						dr["maker"] = xToken["maker"].ToString();
						dr["wdate"] = xToken["wdate"].ToString();
						dr["mdate"] = xToken["mdate"].ToString();
						dr["std_ol_yn"] = xToken["std_ol_yn"].ToString();
						dt.Rows.Add(dr);
					}
				}
				return dt;
				// 2019-03-08 추가 끝

			}
			catch (Exception ex) { MessageBox.Show(ex.Message); }
			return null;
		}

		#endregion
		#region - 메서드: PlayAutoSyncSetProdSearch - 계정의 세트상품을 매핑함(세트코드로 조회) -

		/// <summary>
		/// Looks up one set by set_cd over a fixed wide date window and returns a one-row table in
		/// the set schema. A blank code, a null reply or a total of 0 gives the empty table, and
		/// exceptions give null. Only the first result is used.
		/// </summary>
		public DataTable PlayAutoSyncSetProdSearch(string _set_cd, string _set_no, bool _bMsgYn = false) {
			try {
				DataTable dt = null;
				dt = GetPlayAutoSetProdSearchEmptyTable().Copy();

				if (_set_cd == string.Empty) { return dt; }

				JObject jToken = new JObject();

				JObject jParam = new JObject();
				string sapitype = "set";

				jParam.Add("search_key", "set_cd"); // set_no에서 set_cd로 변경
				jParam.Add("sdate", "2000-01-01");
				jParam.Add("edate", "2040-12-31");
				jParam.Add("search_word", _set_cd);

				jToken = GetPlayAutoMallJson(jParam, sapitype);
				if (jToken == null) { return dt; }

				// A total of 0 returns the empty table before results is read.
				if (GMod.ConvertToInt(jToken["total"]) == 0) {
					return dt;
				}

				var xToken = jToken["results"].FirstOrDefault();
				if (xToken == null) {
					return dt;
				}

				DataRow dr = dt.NewRow();
				dr["set_no"] = GMod.ConvertToInt(xToken["set_no"]);
				dr["sol_no"] = GMod.ConvertToInt(xToken["sol_no"]);
				dr["depot_no"] = GMod.ConvertToInt(xToken["depot_no"]);
				dr["wdate"] = xToken["wdate"].ToString();
				dr["mdate"] = xToken["mdate"].ToString();
				dr["set_cd"] = xToken["set_cd"].ToString();
				dr["set_name"] = xToken["set_name"].ToString();
				dr["set_status"] = xToken["set_status"].ToString();
				dr["sale_price"] = GMod.ConvertToInt(xToken["sale_price"]);
				dr["use_sale_cnt_limit_yn"] = GMod.ConvertToInt(xToken["use_sale_cnt_limit_yn"]);
				dr["sale_cnt_limit"] = GMod.ConvertToInt(xToken["sale_cnt_limit"]);
				dr["main_prod_no"] = GMod.ConvertToInt(xToken["main_prod_no"]);
				dr["delivery_vendor_name"] = xToken["delivery_vendor_name"];
				dr["set_prod_cnt"] = GMod.ConvertToInt(xToken["set_prod_cnt"]);
				dr["set_sku_cds"] = xToken["set_sku_cds"];
				dr["link_yn"] = GMod.ConvertToInt(xToken["link_yn"]);
				dr["link_ord_yn"] = GMod.ConvertToInt(xToken["link_ord_yn"]);

				dt.Rows.Add(dr);
				return dt;
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message); }
			}
			return null;
		}

		#endregion
		#region - 메서드: PlayAutoOrderSearchTotal - 환경설정에서 지정한 기간 조회 -
		/// <summary> 기간별 주문 검색 (환경설정에서 지정한 기간)</summary>
		/// <param name="_sDateType">[주문일시wdate/상품일시pdate/배송출고시간ship_out/운송장기준ord_no/발송처리기준ord_no2]</param>
		/// <param name="_sStartDate">시작일</param>
		/// <param name="_sEndDate">마침일</param>
		/// <param name="_sSiteInfo">쇼핑몰검색</param>
		/// <param name="_sSearchKey">주문번호shop_ord_no/상품번호sku_cd/주문자order_name/상품명prod_name</param>
		/// <param name="_sSearchWord">검색어</param>
		/// <param name="_sSearchType">[일치exact/포함include]</param>
		/// <param name="_sOrderStatus">주문상태별shop_status | new:신규주문, out:출고중, order:발주확인, sendable:발송가능, standby:출고대기, delay:배송보류, cs:CS, send:발송완료, cancel:품절취소, etc:기타(품절취소포함), ALL:취소포함전체</param>
		/// <param name="_start">시작페이지START</param>
		/// <param name="_length">보여줄개수LENGTH (최대 3000)</param>
		/// <param name="_bMsgYn"></param>
		/// <param name="_sOrderBy">wdate(이전-오름차순) / wdate desc(이후-내림차순) = 시간기준</param>
		/// <returns></returns>
		public DataTable PlayAutoOrderSearchTotal( string _sDateType="wdate", string _sStartDate = "", string _sEndDate = "", string _sSiteInfo = "", string _sSearchKey = "", string _sSearchWord = "",
			string _sSearchType = "", string[] _sOrderStatus = null, int _start = 0, int _length = 500, bool _bMsgYn = false, string _sOrderBy = "wdate desc")
		{
			// Runs one page of the order search and maps it to the order schema. It clears the
			// last total and error and builds the request. On E1020 it gets a new token once; any
			// other error_code is shown in a dialog and null returned. Otherwise it fills one row
			// per result. When it returns null, m_bLastTooMany or m_sLastError tells
			// PlayAutoOrderSearchPages why. Exceptions are caught, and their text plus any
			// response body goes into m_sLastError.
			try {
				DataTable dt = null;
				JObject jToken = new JObject();
				// Reset first, so a null return cannot leave a previous page's values for the
				// paging loop to read.
				m_nLastTotalCount = 0;
				m_sLastError = string.Empty;

				JObject jParam = new JObject();
				jParam.Add("start", _start);
				// Length is capped at 3000, so a request for 5000 sends 3000.
				// PlayAutoOrderSearchPages asks for at most 2000 and never reaches the cap.
				jParam.Add("length", _length >= 3000 ? 3000 : _length);
				jParam.Add("orderby", _sOrderBy);
				// Search key, word and type are sent only when the word is non-empty; otherwise
				// only date and shop limit the search.
				if (_sSearchWord != "") {
					jParam.Add("search_key", _sSearchKey);
					jParam.Add("search_word", _sSearchWord);
					jParam.Add("search_type", _sSearchType);
				}
				jParam.Add("date_type", _sDateType);
				jParam.Add("sdate", _sStartDate);
				jParam.Add("edate", _sEndDate);
				jParam.Add("multi_type", "shop");
				jParam.Add("multi_search_word", _sSiteInfo);
				// A null status list becomes ALL, which the parameter notes describe as including
				// cancelled orders.
				if (_sOrderStatus == null) { _sOrderStatus = new string[] { "ALL" }; }
				jParam.Add("status", new JArray(_sOrderStatus));

				jToken = GetPlayAutoMallJson(jParam);
				if (jToken == null) {
					// After a 429, m_sLastError stays empty so the paging loop waits and retries.
					// Any other null without a recorded reason gets a text here, so the loop can
					// report it.
					if (!m_bLastTooMany && string.IsNullOrEmpty(m_sLastError)) {
						// 응답 없음 사유(토큰 검증 실패 / 빈 응답 등)를 상위로 전달하여 안내
						m_sLastError = "응답 없음 (토큰 검증 실패 또는 빈 응답)";
					}
					return null;
				}

				// E1020 triggers one new token and one repeated call. If getting the token fails,
				// the original error reply is shown below.
				if (jToken["error_code"] != null && jToken["error_code"].ToString().ToUpper() == "E1020") {
					if (RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key)) {
						// A null from the repeated call returns null without setting m_sLastError.
						jToken = GetPlayAutoMallJson(jParam);
						if (jToken == null) { return null; }
					}
				}

				// The dialog is shown even inside a paged search, and m_sLastError stays empty, so
				// PlayAutoOrderSearchPages then reports only its generic message.
				if (jToken["error_code"] != null) { // 2019-03-13 오류발생 오류코드, 메세지 표시하는 부분으로 변경
					var sErrCode = jToken["error_code"].ToString();
					var jToken2 = jToken["messages"];
					var sMessage = "";

					var jMsg = jToken2 as JArray;
					if (jMsg != null && jMsg.Count > 0) {
						for (int i = 0; i < jMsg.Count; i++) {
							if (i > 0) { sMessage += "\n"; }
							sMessage += jMsg[i];
						}
					}

					MessageBox.Show(string.Format("[{0}] {1}", sErrCode, sMessage), "플레이오토2.0 API 통신실패");
					return null;
				}

				var resultsToken = jToken["results"].ToArray();
				// The total comes from the top level when present, otherwise from the first
				// result. If neither has it, m_nLastTotalCount stays 0.
				var recordsTotal = jToken["recordsTotalCount"] ?? (resultsToken.Length > 0 ? resultsToken[0]["recordsTotalCount"] : null);
				if (recordsTotal != null) { m_nLastTotalCount = GMod.ConvertToInt(recordsTotal.ToString()); }

				dt = GetPlayAutoOrderMainSerchEmptyTable().Copy();

				JToken gift_rule_token = null;
				JToken results_prod_token = null;

				foreach (var jVal in resultsToken) {
					// gift_rule and results_prod are side lists matched to each order by uniq.
					if (jToken["gift_rule"] != null) {
						if (jToken["gift_rule"].Count() > 0) {
							gift_rule_token = jToken["gift_rule"].SelectToken("[?(@.uniq == '" + jVal["uniq"].ToString() + "')]");
						}
					}

					if (jToken["results_prod"] != null) {
						// With one entry SelectToken is used; with several, SelectTokens plus
						// FirstOrDefault is used, because SelectToken throws when more than one
						// entry shares the uniq.
						if (jToken["results_prod"].Count() == 1) {
							results_prod_token = jToken["results_prod"].SelectToken("[?(@.uniq == '" + jVal["uniq"].ToString() + "')]");
						} else {
							results_prod_token = jToken["results_prod"].SelectTokens("[?(@.uniq == '" + jVal["uniq"].ToString() + "')]").FirstOrDefault();
						}
					}
					DataRow dr = dt.NewRow();

					dr["sol_no"] = jVal["sol_no"].ToString();
					dr["uniq"] = jVal["uniq"].ToString();
					dr["ori_uniq"] = jVal["ori_uniq"].ToString();
					dr["bundle_no"] = jVal["bundle_no"].ToString();
					dr["ord_status"] = jVal["ord_status"].ToString();
					dr["shop_cd"] = jVal["shop_cd"].ToString();
					dr["shop_name"] = jVal["shop_name"].ToString();
					dr["shop_id"] = jVal["shop_id"].ToString();
					dr["seller_nick"] = jVal["seller_nick"].ToString();
					dr["shop_ord_no"] = jVal["shop_ord_no"].ToString();
					dr["shop_sale_no"] = jVal["shop_sale_no"].ToString();
					dr["shop_sale_name"] = jVal["shop_sale_name"].ToString();
					dr["shop_sku_cd"] = jVal["shop_sku_cd"].ToString();
					dr["shop_opt_name"] = jVal["shop_opt_name"].ToString();
					dr["sale_cnt"] = jVal["sale_cnt"].ToString();
					dr["shop_add_opt_name"] = jVal["shop_add_opt_name"].ToString();
					dr["wdate"] = jVal["wdate"].ToString();
					dr["ord_time"] = jVal["ord_time"].ToString();
					dr["pay_time"] = jVal["pay_time"].ToString();
					dr["ord_confirm_time"] = jVal["ord_confirm_time"].ToString();
					dr["claim_time"] = jVal["claim_time"].ToString();

					// Shop A077 with a delivery_attribute_type gets a label from that attribute,
					// and an unknown attribute gets an empty string. Other shops use
					// is_send_today: B378, A001, A522, A006, A523, A112 and A113 get a label. Any
					// other shop with that flag true leaves delivery_type as DBNull, not an empty
					// string.
					if (jVal["delivery_attribute_type"] != null && jVal["shop_cd"].ToString() == "A077") {
						// 도착보장=>"guarantee", 희망일배송=>"hope", 판매자도착보장=>"hope_seller_guarantee" 으로 표기됨.
						var deliveryAttribute = jVal["delivery_attribute_type"].ToString();
						switch (deliveryAttribute) {
							case "guarantee":
								dr["delivery_type"] = "도착보장";
								break;
							case "hope":
								dr["delivery_type"] = "희망일배송";
								break;
							case "hope_seller_guarantee":
								dr["delivery_type"] = "판매자 희망일 도착보장";
								break;
							default:
								dr["delivery_type"] = "";
								break;
						}
					} else if (jVal["is_send_today"] != null && Convert.ToBoolean(jVal["is_send_today"])) {
						// 그 외 쇼핑몰들은 당일출고는 "is_send_today": true 로 존재함
						if (jVal["shop_cd"].ToString() == "B378") { 
							dr["delivery_type"] = "당일출고"; 
						} else if (jVal["shop_cd"].ToString() == "A001" || 
							jVal["shop_cd"].ToString() == "A522" || 
							jVal["shop_cd"].ToString() == "A006" || 
							jVal["shop_cd"].ToString() == "A523") { 
							dr["delivery_type"] = "오늘출발";
						} else if (jVal["shop_cd"].ToString() == "A112" || 
							jVal["shop_cd"].ToString() == "A113") { 
							dr["delivery_type"] = "슈팅셀러"; 
						}
					} else {
						dr["delivery_type"] = ""; 
					}
						

					dr["ship_method"] = jVal["ship_method"].ToString();
					dr["carr_no"] = GMod.ConvertToInt(jVal["carr_no"].ToString());
					dr["carr_ser_no"] = GMod.ConvertToInt(jVal["carr_ser_no"].ToString());
					dr["carr_name"] = jVal["carr_name"].ToString();
					dr["carr_ser_name"] = jVal["carr_ser_name"].ToString();
					dr["invoice_no"] = jVal["invoice_no"].ToString();
					dr["ship_plan_date"] = jVal["ship_plan_date"].ToString();
					dr["out_time"] = jVal["out_time"].ToString();
					dr["ship_hope_time"] = jVal["ship_hope_time"].ToString();
					dr["ship_msg"] = jVal["ship_msg"].ToString();
					dr["ship_cost"] = GMod.ConvertToDouble(jVal["ship_cost"]);
					dr["out_order_time"] = jVal["out_order_time"].ToString();
					dr["ship_delay_yn"] = GMod.ConvertToInt(jVal["ship_delay_yn"].ToString());
					// Single quotes are removed from names, email and address parts, so O'Neil
					// becomes ONeil.
					dr["order_name"] = jVal["order_name"].ToString().Replace("'", "");
					dr["order_id"] = jVal["order_id"].ToString();
					dr["order_tel"] = jVal["order_tel"].ToString();
					dr["order_htel"] = jVal["order_htel"].ToString();
					dr["order_email"] = jVal["order_email"].ToString().Replace("'", "");
					dr["to_ctry_cd"] = jVal["to_ctry_cd"].ToString();
					dr["to_name"] = jVal["to_name"].ToString().Replace("'", "");
					dr["to_tel"] = jVal["to_tel"].ToString();
					dr["to_htel"] = jVal["to_htel"].ToString();
					dr["to_addr1"] = jVal["to_addr1"].ToString().Replace("'", "");
					dr["to_addr2"] = jVal["to_addr2"].ToString().Replace("'", "");
					dr["to_zipcd"] = jVal["to_zipcd"].ToString();
					dr["pay_amt"] = GMod.ConvertToDouble(jVal["pay_amt"].ToString());
					dr["discount_amt"] = GMod.ConvertToDouble(jVal["discount_amt"].ToString());
					dr["shop_discount"] = GMod.ConvertToDouble(jVal["shop_discount"].ToString());
					dr["seller_discount"] = GMod.ConvertToDouble(jVal["seller_discount"].ToString());
					dr["coupon_discount"] = GMod.ConvertToDouble(jVal["coupon_discount"].ToString());
					dr["point_discount"] = GMod.ConvertToDouble(jVal["point_discount"].ToString());
					dr["sales"] = GMod.ConvertToDouble(jVal["sales"].ToString());
					dr["sales_tax"] = GMod.ConvertToDouble(jVal["sales_tax"].ToString());
					dr["shop_cost_price"] = GMod.ConvertToDouble(jVal["shop_cost_price"].ToString());
					dr["shop_supply_price"] = GMod.ConvertToDouble(jVal["shop_supply_price"].ToString());
					dr["c_sale_cd"] = jVal["c_sale_cd"].ToString();
					dr["ord_curr_cd"] = jVal["ord_curr_cd"].ToString();
					dr["gprivate_no"] = jVal["gprivate_no"].ToString();
					dr["barcode"] = jVal["barcode"].ToString();
					dr["depot_no"] = GMod.ConvertToInt(jVal["depot_no"].ToString());
					dr["depot_name"] = jVal["depot_name"].ToString();
					dr["invoice_send_time"] = jVal["invoice_send_time"].ToString();
					dr["gift_name"] = jVal["gift_name"].ToString();
					dr["map_yn"] = GMod.ConvertToInt(jVal["map_yn"].ToString());
					dr["ship_avail_yn"] = GMod.ConvertToInt(jVal["ship_avail_yn"].ToString());
					dr["ship_unable_reason"] = jVal["ship_unable_reason"].ToString();
					dr["ord_status_msg"] = jVal["ord_status_msg"].ToString();
					dr["exchange_yn"] = GMod.ConvertToInt(jVal["exchange_yn"].ToString());
					dr["memo_yn"] = GMod.ConvertToInt(jVal["memo_yn"].ToString());
					dr["bundle_avail_yn"] = GMod.ConvertToInt(jVal["bundle_avail_yn"].ToString());
					dr["set_cd"] = jVal["set_cd"].ToString();
					dr["set_no"] = GMod.ConvertToInt(jVal["set_no"].ToString());
					dr["pack_unit"] = GMod.ConvertToInt(jVal["pack_unit"].ToString());
					dr["out_cnt"] = GMod.ConvertToInt(jVal["out_cnt"].ToString());
					dr["set_name"] = jVal["set_name"].ToString();
					dr["pay_method"] = jVal["pay_method"].ToString();
					dr["notice_msg"] = jVal["notice_msg"].ToString();
					dr["order_msg"] = jVal["order_msg"].ToString();
					dr["shop_ship_no"] = jVal["shop_ship_no"].ToString();
					dr["return_wdate"] = jVal["return_wdate"].ToString();
					dr["return_carr_no"] = GMod.ConvertToInt(jVal["return_carr_no"].ToString());
					dr["return_carr_id"] = jVal["return_carr_id"].ToString();
					dr["return_invoice_no"] = jVal["return_invoice_no"].ToString();
					dr["ori_bundle_no"] = jVal["ori_bundle_no"].ToString();
					dr["pa_shop_cd"] = jVal["pa_shop_cd"].ToString();

					// gift_rule_token is this row's match when gift_rule is non-empty. An order
					// with no match keeps its gf_ columns DBNull.
					if (gift_rule_token != null) {
						if (gift_rule_token.Count() > 0) {
							dr["gf_name"] = gift_rule_token["name"].ToString();
							dr["gf_sku_cd"] = gift_rule_token["sku_cd"].ToString();
							dr["gf_count"] = GMod.ConvertToInt(gift_rule_token["count"].ToString());
							dr["gf_gift_name"] = gift_rule_token["gift_name"].ToString();
							dr["gf_gift_rule_name"] = gift_rule_token["gift_rule_name"].ToString();
						}
					}

					if (results_prod_token != null) {
						if (results_prod_token.Count() > 0) {
							dr["sku_sol_no"] = GMod.ConvertToInt(results_prod_token["sol_no"].ToString());
							dr["sku_uniq"] = results_prod_token["uniq"].ToString();
							dr["sku_bundle_no"] = GMod.ConvertToInt(results_prod_token["bundle_no"].ToString());
							dr["sku_ord_opt_seq"] = GMod.ConvertToInt(results_prod_token["ord_opt_seq"].ToString());
							dr["sku_set_no"] = GMod.ConvertToInt(results_prod_token["set_no"].ToString());
							dr["sku_set_name"] = results_prod_token["set_name"].ToString();
							dr["sku_add_opt_yn"] = GMod.ConvertToInt(results_prod_token["add_opt_yn"].ToString());
							dr["sku_ord_opt_name"] = results_prod_token["ord_opt_name"].ToString();
							dr["sku_prod_no"] = GMod.ConvertToInt(results_prod_token["prod_no"].ToString());
							dr["sku_prod_name"] = results_prod_token["prod_name"].ToString();
							dr["sku_attri"] = results_prod_token["attri"].ToString();
							dr["sku_sku_cd"] = results_prod_token["sku_cd"].ToString();
							dr["sku_stock_cd"] = results_prod_token["stock_cd"].ToString();
							dr["sku_bundle_avail_yn"] = GMod.ConvertToInt(results_prod_token["bundle_avail_yn"].ToString());
							dr["sku_barcode"] = results_prod_token["barcode"].ToString();
							dr["sku_model"] = results_prod_token["model"].ToString();
							dr["sku_prod_img"] = results_prod_token["prod_img"].ToString();
							dr["sku_opt_sale_cnt"] = GMod.ConvertToInt(results_prod_token["opt_sale_cnt"].ToString());
							dr["sku_pack_unit"] = GMod.ConvertToInt(results_prod_token["pack_unit"].ToString());
							dr["sku_supp_no"] = GMod.ConvertToInt(results_prod_token["supp_no"].ToString());
							dr["sku_supp_name"] = results_prod_token["supp_name"].ToString();
						}
					}

					dr["api_read_time"] = jVal["api_read_time"].ToString();
					dr["api_read_status"] = jVal["api_read_status"].ToString();

					dt.Rows.Add(dr);
				}
				return dt;
			}
			catch (Exception ex) {
				// 예외 내용(및 응답 본문)을 마지막 오류로 보관
				m_sLastError = ex.GetType().Name + ": " + ex.Message;
				// For a WebException with a response, the body is appended to the stored error. If
				// reading the body fails, only the exception type and message remain.
				if(ex is WebException && ((WebException)ex).Response != null) {
					try {
						using(StreamReader sr = new StreamReader(((WebException)ex).Response.GetResponseStream())) {
							m_sLastError += "\n" + sr.ReadToEnd();
						}
					}
					catch { /* 본문 읽기 실패는 무시 */ }
				}
				return null;
			}
		}
		#endregion

		#region - 메서드: PlayAutoOrderSearchDetail - 주문상세조회 -

		/// <summary>
		/// Fetches one order's detail by appending _uniq to the order URL and maps it to a single
		/// row of the detail schema. From each of order_data, prod_list, ord_opt_list and memo_list
		/// only the first element is used; the last three sections are optional. Every order_data
		/// key except ship_hope_time is indexed directly, so a missing one throws. Every exception
		/// is shown in a dialog and returns null.
		/// </summary>
		public DataTable PlayAutoOrderSearchDetail(Database _db, string _uniq = "", bool _bMsgYn = false) {
			try {
				string baseURL = "https://openapi.playauto.io/api/order/";
				JObject jToken = new JObject();
				jToken = GetPlayAutoURLParam(baseURL, _uniq);
				if (jToken == null) { return null; }

				var order_data = jToken["order_data"].FirstOrDefault();
				var prod_list = jToken["prod_list"].FirstOrDefault();
				var ord_opt_list = jToken["ord_opt_list"].FirstOrDefault();
				var memo_list = jToken["memo_list"].FirstOrDefault();

				// A new copy of the empty detail schema; its link and detail_ columns stay DBNull
				// here.
				DataTable dt = GetPlayAutoOrderDetailSerchEmptyTable().Copy();
				DataRow dr = dt.NewRow();

				dr["sol_no"] = GMod.ConvertToInt(order_data["sol_no"]);
				dr["uniq"] = order_data["uniq"].ToString();
				dr["ori_uniq"] = order_data["ori_uniq"].ToString();
				dr["ord_time"] = order_data["ord_time"].ToString();
				dr["ord_opt_seq"] = order_data["ord_opt_seq"].ToString();
				dr["shop_name"] = order_data["shop_name"].ToString();
				dr["shop_etc"] = order_data["shop_etc"].ToString();
				dr["shop_cd"] = order_data["shop_cd"].ToString();
				dr["shop_id"] = order_data["shop_id"].ToString();
				dr["shop_ord_no"] = order_data["shop_ord_no"].ToString();
				dr["ord_status"] = order_data["ord_status"].ToString();
				dr["ord_confirm_time"] = order_data["ord_confirm_time"].ToString();
				dr["claim_time"] = order_data["claim_time"].ToString();

				// ship_hope_time is the one order_data key that may be absent.
				if (order_data["ship_hope_time"] != null) {
					dr["ship_hope_time"] = order_data["ship_hope_time"].ToString();
				}

				dr["ord_status_msg"] = order_data["ord_status_msg"].ToString();
				dr["order_name"] = order_data["order_name"].ToString();
				dr["order_id"] = order_data["order_id"].ToString();
				dr["order_tel"] = order_data["order_tel"].ToString();
				dr["order_htel"] = order_data["order_htel"].ToString();
				dr["order_email"] = order_data["order_email"].ToString();
				dr["out_order_time"] = order_data["out_order_time"].ToString();
				dr["ord_status_mdate"] = order_data["ord_status_mdate"].ToString();
				dr["out_time"] = order_data["out_time"].ToString();
				dr["invoice_send_time"] = order_data["invoice_send_time"].ToString();
				dr["to_name"] = order_data["to_name"].ToString();
				dr["to_name_eng"] = order_data["to_name_eng"].ToString();
				dr["to_tel"] = order_data["to_tel"].ToString();
				dr["to_htel"] = order_data["to_htel"].ToString();
				dr["to_zipcd"] = order_data["to_zipcd"].ToString();
				dr["to_addr1"] = order_data["to_addr1"].ToString();
				dr["to_addr2"] = order_data["to_addr2"].ToString();
				dr["to_ctry_cd"] = order_data["to_ctry_cd"].ToString();
				dr["to_ctry_name_eng"] = order_data["to_ctry_name_eng"].ToString();
				dr["ship_cost"] = GMod.ConvertToInt(order_data["ship_cost"]);
				dr["carr_name"] = order_data["carr_name"].ToString();
				dr["carr_no"] = order_data["carr_no"].ToString();
				dr["invoice_no"] = order_data["invoice_no"].ToString();
				dr["bundle_no"] = order_data["bundle_no"].ToString();
				dr["ship_method"] = order_data["ship_method"].ToString();
				dr["ship_msg"] = order_data["ship_msg"].ToString();
				dr["shop_sale_no"] = order_data["shop_sale_no"].ToString();
				dr["shop_sale_name"] = order_data["shop_sale_name"].ToString();
				dr["shop_opt_name"] = order_data["shop_opt_name"].ToString();
				dr["sale_cnt"] = order_data["sale_cnt"].ToString();
				dr["shop_add_opt_name"] = order_data["shop_add_opt_name"].ToString();
				dr["ord_curr_cd"] = order_data["ord_curr_cd"].ToString();
				dr["c_sale_cd"] = order_data["c_sale_cd"].ToString();
				dr["pay_amt"] = GMod.ConvertToInt(order_data["pay_amt"]);
				dr["discount_amt"] = GMod.ConvertToInt(order_data["discount_amt"]);
				dr["sales"] = GMod.ConvertToInt(order_data["sales"]);
				dr["sales_tax"] = GMod.ConvertToInt(order_data["sales_tax"]);
				dr["ship_plan_date"] = order_data["ship_plan_date"].ToString();
				dr["ship_delay_yn"] = GMod.ConvertToInt(order_data["ship_delay_yn"]);
				dr["ship_delay_msg"] = order_data["ship_delay_msg"].ToString();
				dr["wdate"] = order_data["wdate"].ToString();
				dr["pay_time"] = order_data["pay_time"].ToString();
				dr["gift_name"] = order_data["gift_name"].ToString();
				dr["gprivate_no"] = order_data["gprivate_no"].ToString();
				dr["map_yn"] = GMod.ConvertToInt(order_data["map_yn"]);
				dr["set_cd"] = order_data["set_cd"].ToString();
				dr["set_no"] = order_data["set_no"].ToString();
				dr["set_pack_unit"] = order_data["set_pack_unit"].ToString();
				dr["set_name"] = order_data["set_name"].ToString();
				dr["depot_no"] = GMod.ConvertToInt(order_data["depot_no"]);
				dr["out_avail_yn"] = order_data["out_avail_yn"].ToString();
				dr["pack_unit"] = order_data["pack_unit"].ToString();
				dr["prod_name"] = order_data["prod_name"].ToString();
				dr["sku_cd"] = order_data["sku_cd"].ToString();
				dr["attri"] = order_data["attri"].ToString();
				dr["prod_img"] = order_data["prod_img"].ToString();
				dr["sale_price"] = order_data["sale_price"];
				dr["depot_name"] = order_data["depot_name"].ToString();
				dr["misc1"] = order_data["misc1"].ToString();
				dr["misc2"] = order_data["misc2"].ToString();
				dr["misc3"] = order_data["misc3"].ToString();
				dr["misc4"] = order_data["misc4"].ToString();
				dr["misc5"] = order_data["misc5"].ToString();
				dr["misc6"] = order_data["misc6"].ToString();
				dr["misc7"] = order_data["misc7"].ToString();
				dr["misc8"] = order_data["misc8"].ToString();
				dr["misc9"] = order_data["misc9"].ToString();
				dr["misc10"] = order_data["misc10"].ToString();
				dr["misc11"] = order_data["misc11"].ToString();
				dr["misc12"] = order_data["misc12"].ToString();
				dr["misc13"] = order_data["misc13"].ToString();
				dr["misc14"] = order_data["misc14"].ToString();
				dr["misc15"] = order_data["misc15"].ToString();
				dr["misc16"] = order_data["misc16"].ToString();
				dr["misc17"] = order_data["misc17"].ToString();
				dr["misc18"] = order_data["misc18"].ToString();
				dr["misc19"] = order_data["misc19"].ToString();
				dr["misc20"] = order_data["misc20"].ToString();
				dr["pay_method"] = order_data["pay_method"].ToString();

				if (prod_list != null) {
					dr["sku_sol_no"] = GMod.ConvertToInt(prod_list["sol_no"]);
					dr["sku_uniq"] = prod_list["uniq"].ToString();
					dr["sku_ord_opt_seq"] = GMod.ConvertToInt(prod_list["ord_opt_seq"]);
					dr["sku_prod_no"] = GMod.ConvertToInt(prod_list["prod_no"]);
					dr["sku_depot_no"] = GMod.ConvertToInt(prod_list["depot_no"]);
					dr["sku_opt_sale_cnt"] = GMod.ConvertToInt(prod_list["opt_sale_cnt"]);
					dr["sku_pack_unit"] = GMod.ConvertToInt(prod_list["pack_unit"]);
					dr["sku_sale_price"] = GMod.ConvertToInt(prod_list["sale_price"]);
					dr["sku_depot_name"] = prod_list["depot_name"].ToString();
					dr["sku_out_avail_yn"] = GMod.ConvertToInt(prod_list["out_avail_yn"]);
					dr["sku_shop_sale_no"] = prod_list["shop_sale_no"].ToString();
					dr["sku_shop_sale_name"] = prod_list["shop_sale_name"].ToString();
					dr["sku_bundle_no"] = prod_list["bundle_no"].ToString();
					dr["sku_ord_opt_name"] = prod_list["ord_opt_name"].ToString();
					dr["sku_sku_cd"] = prod_list["sku_cd"].ToString();
					dr["sku_prod_img"] = prod_list["prod_img"].ToString();
					dr["sku_prod_name"] = prod_list["prod_name"].ToString();
					dr["sku_attri"] = prod_list["attri"].ToString();
				}

				if (ord_opt_list != null) {
					dr["opt_prod_no"] = GMod.ConvertToInt(ord_opt_list["prod_no"]);
					dr["opt_pack_unit"] = GMod.ConvertToInt(ord_opt_list["pack_unit"]);
					dr["opt_cost_price"] = GMod.ConvertToInt(ord_opt_list["cost_price"]);
					dr["opt_ord_opt_seq"] = GMod.ConvertToInt(ord_opt_list["ord_opt_seq"]);
					dr["opt_opt_sale_cnt"] = GMod.ConvertToInt(ord_opt_list["opt_sale_cnt"]);
				}

				if (memo_list != null) {
					dr["memo_wdate"] = memo_list["wdate"].ToString();
					dr["memo_mdate"] = memo_list["mdate"].ToString();
					dr["memo_memo_status"] = memo_list["memo_status"].ToString();
					dr["memo_name"] = memo_list["name"].ToString();
					dr["memo_content"] = memo_list["content"].ToString();
				}

				dt.Rows.Add(dr);

				return dt;
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message);
				return null;
			}
		}
		#endregion
		#region - 메서드: PlayAutoOrderSearch_Bundle - 묶음번호 기준 주문조회 -

		/// <summary>
		/// Fetches up to 3000 orders whose bundle number matches _sBundle_No, across all statuses
		/// and a fixed wide date window. Only the identifying columns are filled: sol_no, uniq,
		/// ori_uniq, bundle_no and ord_status. Any exception returns null without a dialog.
		/// </summary>
		public DataTable PlayAutoOrderSearch_Bundle(string _sBundle_No = "", bool _bMsgYn = false) {
			try {
				DataTable dt = null;
				JObject jToken = new JObject();

				JObject jParam = new JObject();
				jParam.Add("start", 0);
				jParam.Add("length", 3000);
				jParam.Add("orderby", "wdate desc");
				jParam.Add("date_type", "wdate");
				jParam.Add("sdate", "2020-01-01");
				jParam.Add("edate", "2099-12-31");
				// multi_type bundle_no makes multi_search_word match bundle numbers instead of the
				// shops used by PlayAutoOrderSearchTotal.
				jParam.Add("multi_type", "bundle_no");
				jParam.Add("multi_search_word", _sBundle_No);

				string[] ostatus = new[] { "ALL" };
				jParam.Add("status", new JArray(ostatus));

				jToken = GetPlayAutoMallJson(jParam);
				if (jToken == null) { return null; }

				if (jToken["error_code"] != null) {
					if (jToken["error_code"].ToString().ToUpper() == "E1020") {
						if (RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key)) {
							jToken = GetPlayAutoMallJson(jParam);
							if (jToken == null) { return null; }
						}
					}
				}
				if (jToken["error_code"] != null) { // 2019-03-13 오류발생 오류코드, 메세지 표시하는 부분으로 변경
					var sErrCode = jToken["error_code"].ToString();
					var jToken2 = jToken["messages"];
					var sMessage = "";

					var jMsg = jToken2 as JArray;
					if (jMsg != null && jMsg.Count > 0) {
						for (int i = 0; i < jMsg.Count; i++) {
							if (i > 0) { sMessage += "\n"; }
							sMessage += jMsg[i];
						}
					}

					MessageBox.Show(string.Format("[{0}] {1}", sErrCode, sMessage), "플레이오토2.0 API 통신실패");
					return null;
				}

				// results is walked directly here, with no gift_rule or results_prod matching as
				// in PlayAutoOrderSearchTotal.
				var resultsToken = jToken["results"].ToArray();

				dt = GetPlayAutoOrderMainSerchEmptyTable().Copy();
				foreach (var jVal in resultsToken) {
					DataRow dr = dt.NewRow();

					dr["sol_no"] = jVal["sol_no"].ToString();
					dr["uniq"] = jVal["uniq"].ToString();
					dr["ori_uniq"] = jVal["ori_uniq"].ToString();
					dr["bundle_no"] = jVal["bundle_no"].ToString();
					dr["ord_status"] = jVal["ord_status"].ToString();

					dt.Rows.Add(dr);
				}
				return dt;
			}
			catch (Exception) { return null; }
		}

		#endregion
		#region - 메서드: PlayAutoShopList - 플레이오토 2.0 계정에 등록된 쇼핑몰 조회 -

		/// <summary>
		/// Lists the shops registered on the account. The three flags are sent as the strings true
		/// or false. Only shop_name and shop_cd are filled. A null reply gives the empty table, and
		/// an exception gives null.
		/// </summary>
		public DataTable PlayAutoShopList(string _used = "true", string _etc_detail = "false", string _usable_shop = "false", bool _bMsgYn = false) {
			try {
				DataTable dt = null;
				dt = GetPlayAutoShopListEmptyTable().Copy();

				JArray jToken = new JArray();
				JObject jParam = new JObject();

				jParam.Add("used", _used);
				jParam.Add("etc_detail", _etc_detail);
				jParam.Add("usable_shop", _usable_shop);

				jToken = GetPlayAutoMallJsonArray("https://openapi.playauto.io/api/shops", "GET", jParam);
				if (jToken == null) { return dt; }

				foreach (JObject jVal in jToken) {
					DataRow dr = dt.NewRow();
					dr["shop_name"] = jVal["shop_name"].ToString();
					dr["shop_cd"] = jVal["shop_cd"].ToString();

					dt.Rows.Add(dr);
				}
				return dt;
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message); }
			}
			return null;
		}

		#endregion
		#region - 메서드: UpdatePlayAuto20authToken - 토큰값 업데이트 -

		/// <summary>
		/// Writes the in-memory token and expiry to the row of m_oCode. The token goes through
		/// SqlText, and the expiry is formatted as a 24-hour year-month-day hour:minute:second
		/// string.
		/// </summary>
		void UpdatePlayAuto20authToken(Database _db) {
			string sQuery = "UPDATE playauto20_key " + " SET token = '" + SqlText(PlayAuto20authInfo.token) + "', exp_date = '" + PlayAuto20authInfo.exp_date.ToString("yyyy-MM-dd HH:mm:ss") + "'"
			 + string.Format(" WHERE ocode = {0}", m_oCode);

			_db.ExecuteNonQuery(sQuery);
		}

		#endregion

		#region - 메서드: ExistsDelivPrice - 배송비 금액 매핑상품의 주문이 입력되어있는지 확인 -

		/// <summary>
		/// Checks whether the order matched by _fieldname = _chkno already has a detail line for
		/// _pcode, in the sale tables when _sale is set and in the order tables otherwise. The
		/// query groups by master, and ExecuteScalar takes the first column of the first row, so
		/// any match returns _pcode. With no match, the result is what GMod.ConvertToInt makes of
		/// an empty scalar.
		/// </summary>
		public int ExistsDelivPrice(Database _db, int _pcode, string _fieldname, string _chkno, bool _sale) {
			string sQuery = string.Empty;
			string master, detail;
			if (_sale) {
				master = "playauto20_sale_m";
				detail = "sale_d";
			}
			else {
				master = "playauto20_ord_m";
				detail = "sale_ord_d";
			}

			sQuery = " SELECT MAX(d.pcode) AS pcode";
			sQuery += string.Format(" FROM {0} as m", master);
			sQuery += string.Format(" INNER JOIN {0} AS d ON m.midx=d.midx", detail);
			// _fieldname goes into the SQL unquoted, as a column name, so it must be a column of
			// the chosen master table; only _chkno is escaped.
			sQuery += string.Format(" WHERE m.{0}='{1}'", _fieldname, SqlText(_chkno));
			sQuery += string.Format(" AND d.pcode={0}", _pcode);
			sQuery += " GROUP BY m.midx";
			return GMod.ConvertToInt(_db.ExecuteScalar(sQuery, false));
		}

		#endregion
		#region - 메서드: UpdateZeroDelivPrice - 배송비 금액 매핑상품의 단가가 0원인 상품을 수정 -

		/// <summary>
		/// Sets price, supply amount, VAT and total on the matched order's detail lines whose
		/// tot_amt is 0. It picks the table pair the same way as ExistsDelivPrice. Lines that
		/// already have a total keep their amounts.
		/// </summary>
		public void UpdateZeroDelivPrice(Database _db, int _pcode, string _fieldname, string _chkno, bool _sale, double _price, double _supl, double _vat, double _tot) {
			string master, detail;
			if (_sale) {
				master = "playauto20_sale_m";
				detail = "sale_d";
			}
			else {
				master = "playauto20_ord_m";
				detail = "sale_ord_d";
			}

			// InvariantCulture keeps '.' as the decimal point, so 1234.5 is written as 1234.5 even
			// under a culture that uses a comma.
			var culture = System.Globalization.CultureInfo.InvariantCulture;
			// A multi-table UPDATE with a join, so only detail lines of master rows that match the
			// WHERE clause change.
			string sQuery = string.Format("UPDATE {0} AS m INNER JOIN {1} AS d ON m.midx=d.midx SET", master, detail);
			sQuery += string.Format(" d.price={0}, d.sup_amt={1}, d.vat={2}, d.tot_amt={3}", _price.ToString(culture), _supl.ToString(culture), _vat.ToString(culture), _tot.ToString(culture));
			sQuery += string.Format(" WHERE m.{0}='{1}'", _fieldname, SqlText(_chkno));
			sQuery += string.Format(" AND d.pcode={0} AND d.tot_amt=0", _pcode);
			_db.ExecuteNonQuery(sQuery);
		}

		#endregion


		#region - 메서드: PlayAutoStockSyncAPI - 재고다시쓰기 API -

		/// <summary>
		/// Overwrites the real stock of one SKU at one depot, taking opt_sku_cd and opt_depot_no
		/// from _dataRow. Negative quantities are sent as 0, and the double is converted to an
		/// integer. This method neither renews the token nor waits for the call spacing; in
		/// PlayAutoStockSync the earlier throttled lookup has just renewed the token. Exceptions
		/// return null, with a dialog only when _bMsgYn is set.
		/// </summary>
		public JObject PlayAutoStockSyncAPI(DataRow _dataRow, double _dQnt, bool _bMsgYn = false) {
			try {
				ServicePointManager.SecurityProtocol = (SecurityProtocolType)0x3FF0;

				string searchURL = "https://openapi.playauto.io/api/stock/edit/v1.2";

				var request = (HttpWebRequest)WebRequest.Create(searchURL);
				request.Method = "PUT";
				request.ContentType = "application/json";
				request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");
				request.Headers.Add("Authorization", "Token " + PlayAuto20authInfo.token);
				// Clamped before conversion, so a value of -3 is sent as real stock 0.
				if (0 > _dQnt) _dQnt = 0;

				var depotarray = new JArray();
				var depot1 = new JObject();
				depot1.Add("depot_no", GMod.ConvertToInt(_dataRow["opt_depot_no"]));
				depot1.Add("real_stock", GMod.ConvertToInt(_dQnt));
				depotarray.Add(depot1);

				JObject objParam = new JObject();
				objParam.Add("sku_cd", _dataRow["opt_sku_cd"].ToString());
				objParam.Add("depots", depotarray);

				string postData = objParam.ToString();

				using (var writer = new StreamWriter(request.GetRequestStream())) {
					writer.Write(postData);
				}

				string result = string.Empty;
				using (var response = (HttpWebResponse)request.GetResponse()) {
					using (var stream = new StreamReader(response.GetResponseStream())) {
						if (response.StatusCode == HttpStatusCode.OK) {
							result = stream.ReadToEnd();
						}
						if (result.Equals(string.Empty)) { return null; }

						if (result.Length > 1) {
							if (result.Substring(0, 1) == "[" && result.Substring(result.Length - 1, 1) == "]") {
								result = JsonFinialCheck(result.TrimStart(new char[1] { '[' }).TrimEnd(new char[1] { ']' }));
							}
						}
						return JObject.Parse(result);
					}
				}
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message); }
				return null;
			}
		}

		#endregion
		#region - 메서드: PlayAutoStockUpdateAPI - 재고수정 -

		/// <summary>
		/// Changes the stock of one SKU and depot by _dQnt, in the direction named by _sType, the
		/// inbound or outbound label chosen by PlayAutoStockUpdate. An empty type returns null
		/// before any request. Exceptions return null, with a dialog only when _bMsgYn is set.
		/// </summary>
		public JObject PlayAutoStockUpdateAPI(string _sType, DataRow _dataRow, double _dQnt, bool _bMsgYn = false) {
			if (_sType == string.Empty) { return null; }

			try {
				ServicePointManager.SecurityProtocol = (SecurityProtocolType)0x3FF0;

				// A fixed 300 ms pause before every change, separate from the shared WaitApiSlot
				// spacing.
				Thread.Sleep(300);

				string searchURL = "https://openapi.playauto.io/api/stock/manage/v1.1";

				var request = (HttpWebRequest)WebRequest.Create(searchURL);
				request.Method = "PUT";
				request.ContentType = "application/json";
				request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");
				request.Headers.Add("Authorization", "Token " + PlayAuto20authInfo.token);
				request.Timeout = 300000;

				// 2019-01-30 update 통신 수정
				var jarr = new JArray();
				var jVal = new JObject();
				jVal.Add("sku_cd", _dataRow["opt_sku_cd"].ToString());
				jVal.Add("depot_no", GMod.ConvertToInt(_dataRow["opt_depot_no"]));
				jarr.Add(jVal);

				JObject objParam = new JObject();
				objParam.Add("stocks", jarr);
				// 재고세팅 구분 값 실재고 고정
				objParam.Add("set", "실재고");
				// type carries the direction and count the quantity, which PlayAutoStockUpdate has
				// already made non-negative.
				objParam.Add("type", _sType);
				objParam.Add("count", GMod.ConvertToInt(_dQnt));

				string postData = objParam.ToString();

				using (var writer = new StreamWriter(request.GetRequestStream())) {
					writer.Write(postData);
				}

				string result = string.Empty;
				using (var response = (HttpWebResponse)request.GetResponse()) {
					using (var stream = new StreamReader(response.GetResponseStream())) {
						if (response.StatusCode == HttpStatusCode.OK) {
							result = stream.ReadToEnd();
						}
						if (result.Equals(string.Empty)) { return null; }

						if (result.Length > 1) {
							if (result.Substring(0, 1) == "[" && result.Substring(result.Length - 1, 1) == "]") {
								result = JsonFinialCheck(result.TrimStart(new char[1] { '[' }).TrimEnd(new char[1] { ']' }));
							}
						}
						return JObject.Parse(result);
					}
				}
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message); }
				return null;
			}
		}

		#endregion
		#region - 메서드: PlayAutoStockSync - 재고연동 -

		/// <summary>
		/// Pushes the current local stock of a mapped product to every SKU mapped to it. It returns
		/// true without doing anything when the stock sync option is off. With the box add-on, a
		/// set parent is replaced by its child, and stock is divided by the box or boru quantity.
		/// Each SKU is looked up to find its first depot and then overwritten through
		/// PlayAutoStockSyncAPI. The result reflects the last SKU handled; an API error_code or an
		/// exception ends the loop with false.
		/// </summary>
		public bool PlayAutoStockSync(Database _db, string _pt_kcode, string _sPcode, int _parentPcode = -1, bool _bMsgYn = false) {
			// Only the exact text False stops here. A missing value defaults to that text, and any
			// other text turns the sync on.
			if (GVar.ConfigDB.GetValue("플레이오토20_재고연동", false.ToString()) == false.ToString()) { return true; }

			string query = string.Empty;
			DataTable goodsdt;
			bool bflag = false;
			double dqnt;

			query = "SELECT a.pt_kcode, a.pcode, a.pt_sku_cd";
			query += " FROM playauto20_prod AS a";
			query += " WHERE";

			query += " a.pt_kcode = " + SqlNum(_pt_kcode);
			query += " AND a.pt_sku_cd <> ''";
			// Rows whose product name is the shipping-fee mapping marker are left out.
			query += " AND a.pt_prod_name <> '배송비매핑'";
			// A positive _parentPcode selects the parent product's mapping; otherwise _sPcode goes
			// through SqlNum, and a non-numeric code matches no rows.
			if (_parentPcode > 0)
				query += " AND a.pcode = " + _parentPcode;
			else
				query += " AND a.pcode = " + SqlNum(_sPcode);
			query += " GROUP BY a.pt_kcode, a.pcode, a.pt_sku_cd";
			// Newest mappings come first; the non-gift branch below takes its stock code from the
			// first row.
			query += " ORDER BY a.data_created DESC";

			goodsdt = _db.GetDataTable(query, true, false);
			if (goodsdt == null) {
				if (_bMsgYn) { MessageBox.Show("해당 상품으로 매핑된 정보가 없기 때문에\n\n재고 동기화를 할 수 없습니다.", "확인"); }
				return false;
			}

			if (goodsdt.Rows.Count == 0) {
				if (_bMsgYn) { MessageBox.Show("해당 상품으로 매핑된 정보가 없기 때문에\n\n재고 동기화를 할 수 없습니다.", "확인"); }
				return false;
			}

			bool bGiftOk = false;
			// With the box add-on on, a product found as a parent in product_set with set_yn 2 is
			// swapped for its child, and the parent code is kept for the divisor lookup.
			if (GVar.ConfigDB.AddonBoxManage2) {
				// 만약 선택한 상품이 보루상품(선택한 상품 seq = gseq)이라면 보루 재고 변경
				query = "SELECT parent_pcode, child_pcode";
				query += " FROM product_set AS s ";
				query += " INNER JOIN product_m AS p ON s.parent_pcode=p.code AND p.set_yn=2";
				query += " WHERE parent_pcode =" + SqlNum(_sPcode);

				DataRow gData = _db.GetDataRow(query);
				// A missing row, or a parent_pcode of 0 or below, leaves both codes unchanged.
				if (gData != null && (GMod.ConvertToInt(gData["parent_pcode"]) > 0)) {
					_parentPcode = GMod.ConvertToInt(gData["parent_pcode"]);
					_sPcode = gData["child_pcode"].ToString();
				}

				// bGiftOk is true whenever _parentPcode is not -1, including a positive value
				// passed in by the caller when no product_set row was found.
				bGiftOk = _parentPcode == -1 ? false : true;
			}

			// 재고연동 창고를 조회하여 재고연동 창고에 해당 재고만 SUM 하도록 수정
			// 플레이오토에 재고를 업데이트할때는 창고명이 아닌 창고 고유키를 Update해야함

			// 재고변경 대상이 되는 창고 키 목록 조회( 창고키|사용여부;창고키|사용여부 ) 형식
			string[] loadplaceKey = GVar.ConfigDB.GetValue("플레이오토20_재고연동창고", "").ToString().Split(';');
			string loadplaceKeySqlStr = string.Empty;
			for (int i = 0; i < loadplaceKey.Length; i++) {
				string[] splitLoadPlace = loadplaceKey[i].Split('|');
				if (splitLoadPlace.Length == 0) continue;
				if (splitLoadPlace.Count() <= 1) continue;

				var loadplaceCheckKey = splitLoadPlace[0];
				var loadplaceCheckYn = splitLoadPlace[1];
				if (loadplaceCheckYn == "1") {
					loadplaceKeySqlStr += SqlNum(loadplaceCheckKey) + ",";
				}
			}
			// An empty list adds no warehouse filter below, so stock from every warehouse is
			// summed.
			if (loadplaceKeySqlStr.Length > 0) {
				loadplaceKeySqlStr = loadplaceKeySqlStr.TrimEnd(',');
			}

			if (bGiftOk) {
				#region - 4박스이상 재고연동 추가 -
				query = "SELECT SUM(a.qty) AS qty";
				query += " FROM stock_current AS a";
				query += " INNER JOIN product_m AS b ON a.pcode=b.code";
				query += " WHERE";

				query += " a.pcode = " + SqlNum(_sPcode);
				// Only this branch limits the sum to the logged-in office.
				query += " AND a.ocode = " + GVar.LoginUser.OfficeCode;



				if (loadplaceKeySqlStr.Length > 0) {
					query += string.Format(" AND a.scode IN ({0})", loadplaceKeySqlStr);
				}
				query += " ORDER BY a.scode";

				// A null table, or one with no rows, returns false before any request.
				DataTable dt = _db.GetDataTable(query, true, true);
				if (dt == null) { return false; }
				if (dt.Rows.Count == 0) { return false; }

				int iQty = GMod.ConvertToInt(dt.Rows[0]["qty"]);
				query = "SELECT code, boru_qty, box_qty, boru_x_box_yn ";
				query += " FROM product_m ";
				query += " WHERE";
				query += " code = " + _parentPcode;

				DataRow row = _db.GetDataRow(query);

				// boru_x_box_yn 0 divides by boru_qty, any other value by box_qty. Both operands
				// are ints, so the result truncates: 25 units with boru_qty 10 give 2.
				if (GMod.ConvertToInt(row["boru_x_box_yn"]) == 0) {
					dqnt = iQty / GMod.ConvertToInt(row["boru_qty"]);
				}
				else {
					dqnt = iQty / GMod.ConvertToInt(row["box_qty"]);
				}

				#endregion
			}
			else {
				// Sums stock for the pcode of the first mapping row across all offices, limited to
				// the selected warehouses when any are configured.
				query = "SELECT SUM(qty) as qty FROM stock_current WHERE pcode=" + goodsdt.Rows[0]["pcode"];
				if (loadplaceKeySqlStr.Length > 0) {
					query += string.Format(" AND scode IN ({0})", loadplaceKeySqlStr);
				}

				DataRow dr = _db.GetDataRow(query);
				if (dr == null) { return false; }

				dqnt = GMod.ConvertToDouble(dr["qty"]);
			}

			for (int i = 0; i < goodsdt.Rows.Count; i++) {
				DataRow gData = goodsdt.Rows[i];

				if (gData["pt_sku_cd"].ToString() == string.Empty) continue;

				JObject jToken = new JObject();

				// An exact SKU search through the throttled search call, to find the depot that
				// holds the SKU.
				JObject jParam = new JObject();
				jParam.Add("search_key", "sku_cd");
				jParam.Add("search_word", gData["pt_sku_cd"].ToString());
				jParam.Add("search_type", "exact");

				jToken = GetPlayAutoMallJson(jParam, "sku");
				if (jToken != null) {
					if (jToken["error_code"] != null) {
						if (jToken["error_code"].ToString().ToUpper() == "E1020") {
							if (RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key)) {
								jToken = GetPlayAutoMallJson(jParam, "sku");
								// If the new token is obtained but the repeated call returns null,
								// this SKU is skipped. If getting the token fails, the original
								// error reply is handled below.
								if (jToken == null) { continue; }
							}
						}
					}

					if (jToken["error_code"] != null) { // 2019-03-13 오류발생 오류코드, 메세지 표시하는 부분으로 변경
						var sErrCode = jToken["error_code"].ToString();
						var jToken2 = jToken["messages"];
						var sMessage = "";

						var jMsg = jToken2 as JArray;
						if (jMsg != null && jMsg.Count > 0) {
							for (int j = 0; j < jMsg.Count; j++) {
								if (j > 0) { sMessage += "\n"; }
								sMessage += jMsg[j];
							}
						}

						MessageBox.Show(string.Format("[{0}] {1}", sErrCode, sMessage), "플레이오토2.0 API 통신실패");
						return false;
					}
					if (jToken["results"].Count() > 0) {
						var Results = jToken["results"];
						if ((Results != null) && (Results.Count() != 0)) {
							var xdepot = Results.FirstOrDefault()["depots"];
							DataTable dt = null;
							// A scratch row in the product schema carries only opt_sku_cd and
							// opt_depot_no into PlayAutoStockSyncAPI; only the first depot of the
							// first result is used.
							dt = GetPlayAutoProdSearchEmptyTable().Copy();
							DataRow dr = dt.NewRow();
							if ((xdepot != null) && (xdepot.Count() > 0) && (gData["pt_sku_cd"].ToString() != string.Empty)) {
								dr["opt_sku_cd"] = gData["pt_sku_cd"].ToString();
								dr["opt_depot_no"] = xdepot.FirstOrDefault()["depot_no"].ToString();
								dt.Rows.Add(dr);
							}

							// With no depots, the SKU column stays DBNull, whose text is empty, so
							// the SKU is skipped.
							if (dr["opt_sku_cd"].ToString() == string.Empty) continue;

							try {
								JObject Result = PlayAutoStockSyncAPI(dr, dqnt, false);

								if (Result == null) {
									bflag = false;
									continue;
								}

								JToken jResult1 = Result.GetValue("result");
								string sResult1 = jResult1 != null ? jResult1.ToString() : "";
								// Success is recognised only by the exact result text 성공.
								if (sResult1 == "성공") {
									if (_bMsgYn) {
										MessageBox.Show("재고 동기화에 성공하였습니다.", Resources.Str01055);
									}
									bflag = true;
								}
								else {
									bflag = false;
								}
							}
							catch (Exception ex) {
								if (_bMsgYn) {
									MessageBox.Show(ex.Message, Resources.Str01055);
								}
								return false;
							}
						}
					}
				}
			}
			// Reflects only the last SKU processed: a failure followed by a success returns true,
			// and a loop in which every SKU was skipped returns false.
			return bflag;
		}

		#endregion
		#region - 메서드: PlayAutoStockUpdate - 재고 수정 -

		/// <summary>
		/// Adds or removes _dQnt units of stock for each SKU mapped to the product under _pt_kcode.
		/// Unlike PlayAutoStockSync, a disabled option returns false. The sign picks the direction:
		/// -5 becomes an outbound change of 5, and 0 or more is inbound. Each SKU is looked up for
		/// its first depot and then changed through PlayAutoStockUpdateAPI; the return value
		/// reflects the last SKU handled.
		/// </summary>
		public bool PlayAutoStockUpdate(Database _db, int _pt_kcode, string _sPcode, double _dQnt, bool _bMsgYn = false) {
			// 재고연동 옵션 체크
			if (GVar.ConfigDB.GetValue("플레이오토20_재고연동", false.ToString()) == false.ToString()) { return false; }

			string query = string.Empty;
			DataTable goodsdt;
			bool bflag = false;
			// 재고변경 필드 in/out 검토 후 입출고 수량 적용
			string invenCntField = string.Empty;
			if (_dQnt < 0) {
				invenCntField = "출고";
				_dQnt = _dQnt * -1;
			}
			else {
				invenCntField = "입고";
			}

			// 0 AS opt_depot_no only adds a placeholder column; the depot actually used comes from
			// the API lookup below.
			query = "SELECT a.pt_kcode, a.pcode, a.pt_sku_cd, p.set_yn, 0 AS opt_depot_no";
			query += " FROM playauto20_prod AS a";
			query += " INNER JOIN product_m AS p ON a.pcode=p.code";
			query += " WHERE";

			// _pt_kcode is an int parameter and is concatenated directly.
			query += " a.pt_kcode = " + _pt_kcode;
			query += " AND a.pcode = " + SqlNum(_sPcode);
			query += " AND a.pt_sku_cd <> ''";
			query += " AND a.pt_prod_name <> '배송비매핑'";
			query += " GROUP BY a.pt_kcode, a.pcode, a.pt_sku_cd, p.set_yn";
			query += " ORDER BY a.data_created DESC";

			goodsdt = _db.GetDataTable(query, true, false);
			if (goodsdt == null) {
				if (_bMsgYn) { MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인"); }
				return false;
			}

			if (goodsdt.Rows.Count == 0) {
				if (_bMsgYn) { MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인"); }
				return false;
			}

			for (int i = 0; i < goodsdt.Rows.Count; i++) {
				DataRow gData = goodsdt.Rows[i];

				JObject jToken = new JObject();

				JObject jParam = new JObject();
				jParam.Add("search_key", "sku_cd");
				jParam.Add("search_word", gData["pt_sku_cd"].ToString());
				jParam.Add("search_type", "exact");

				jToken = GetPlayAutoMallJson(jParam, "sku");

				// This path makes no E1020 token retry, and a null reply skips the SKU.
				if (jToken != null) { // 2019-01-08 재호출시 objcet null여부 체크
					if (jToken["results"].Count() > 0) {
						var Results = jToken["results"];
						if ((Results != null) && (Results.Count() != 0)) {
							var xdepot = Results.FirstOrDefault()["depots"];

							DataTable dt = null;
							dt = GetPlayAutoProdSearchEmptyTable().Copy();
							DataRow dr = dt.NewRow();
							if ((xdepot != null) && (xdepot.Count() > 0) && (gData["pt_sku_cd"].ToString() != string.Empty)) {
								dr["opt_sku_cd"] = gData["pt_sku_cd"].ToString();
								dr["opt_depot_no"] = xdepot.FirstOrDefault()["depot_no"].ToString();
								dt.Rows.Add(dr);
							}

							if (dr["opt_sku_cd"].ToString() == string.Empty) { continue; }

							try {
								JObject Result = PlayAutoStockUpdateAPI(invenCntField, dr, _dQnt, false); // 재고변경 입출고 필드, 수량
								if (Result == null) {
									bflag = false;
									continue;
								}
								
								JToken jResult = Result.GetValue("result");
								var jsonResult = jResult != null ? jResult.ToString() : "";
								if (jsonResult == "성공") {
									if (_bMsgYn) {
										MessageBox.Show("재고변경에 성공하였습니다.", Resources.Str01055);
									}
									bflag = true;
								}
								else {
									bflag = false;
								}
							}
							catch (Exception ex) {
								if (_bMsgYn) {
									MessageBox.Show(ex.Message, Resources.Str01055);
								}
								return false;
							}
						}
					}
				}
			}
			return bflag;
		}

		#endregion


		#region - 메서드: PlayAutoMstProdSync - 마스터상품 API업데이트 -

		/// <summary>
		/// Sends the product's first barcode to the master listing linked to it. The product sync
		/// option must be on, a link row must exist for the product code, and its sale_cd must be
		/// non-empty; if any of these fails, it returns false without a request. E1020 gets a new
		/// token and repeats the call once, other error codes are shown in a dialog, and true is
		/// returned only for the success text.
		/// </summary>
		public bool PlayAutoMstProdSync(DataRow _nRow, bool _bMsgYn = false) {
			if (GVar.ConfigDB.GetValue("플레이오토20_상품연동", false.ToString()) == false.ToString()) { return false; }
			isValidateToken();

			string strQry = string.Empty;

			strQry += " SELECT a.sale_cd, a.sku_cd ";
			strQry += " FROM playauto20_prod_link AS a";
			// When a product has several link rows, only the first one is used.
			strQry += " INNER JOIN playauto20_key AS b ON a.pt_kcode=b.code";
			strQry += " WHERE a.pcode=" + SqlNum(_nRow["code"].ToString());

			DataTable dt = GVar.Db.GetDataTable(strQry, true, false);
			if ((dt == null) || (dt.Rows.Count == 0)) { return false; }
			if (dt.Rows[0]["sale_cd"].ToString() == string.Empty) { return false; }

			JObject jToken = new JObject();

			JObject jParam = new JObject();
			jParam.Add("c_sale_cd", dt.Rows[0]["sale_cd"].ToString());
			// The literal master for both shop_cd and shop_id selects the master listing.
			jParam.Add("shop_cd", "master");
			jParam.Add("shop_id", "master");
			jParam.Add("barcode", _nRow["pce_bcode1"].ToString());

			try {
				string searchURL = "https://openapi.playauto.io/api/products/edit/v1.2";
				JObject Result = PlayAutoExecuteAPI(searchURL, "PUT", jParam, false);
				jToken = Result;

				if (jToken == null) { return false; }

				if (jToken["error_code"] != null) {
					if (jToken["error_code"].ToString().ToUpper() == "E1020") {
						if (RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key)) {
							Result = jToken = PlayAutoExecuteAPI(searchURL, "PUT", jParam, false);
							if (jToken == null) { return false; }
						}
					}
				}
				if (jToken["error_code"] != null) { // 2019-03-13 오류발생 오류코드, 메세지 표시하는 부분으로 변경
					var sErrCode = jToken["error_code"].ToString();
					var jToken2 = jToken["messages"];
					var sMessage = "";

					var jMsg = jToken2 as JArray;
					if (jMsg != null && jMsg.Count > 0) {
						for (int i = 0; i < jMsg.Count; i++) {
							if (i > 0) { sMessage += "\n"; }
							sMessage += jMsg[i];
						}
					}

					MessageBox.Show(string.Format("[{0}] {1}", sErrCode, sMessage), "플레이오토2.0 API 통신실패");
					return false;
				}
				if (Result == null) { return false; }

				string sResult = string.Empty;
				JToken jResult = Result.GetValue("result");
				sResult = jResult != null ? jResult.ToString() : "";
				if (sResult == "성공") {
					if (_bMsgYn) { MessageBox.Show("상품 바코드 동기화에 성공하였습니다.", Resources.Str01055); }
					return true;
				}
				return false;
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message, Resources.Str01055); }
				return false;
			}
		}

		#endregion
		#region - 메서드: PlayAutoSkuProdSync - SKU상품 API업데이트 -

		/// <summary>
		/// Sends the product's first barcode, plus the warehouse code when _loadplace is non-empty,
		/// to the SKU named by the link row. Before any request it requires a non-blank maker name
		/// and checks the composed name [maker] name. That name may have at most 100 characters,
		/// drawn only from Hangul syllables, ASCII letters and digits, whitespace and the listed
		/// punctuation. Example: maker AB and name Cup give [AB] Cup, 8 characters, which passes; a
		/// # anywhere fails. Error handling matches PlayAutoMstProdSync.
		/// </summary>
		public bool PlayAutoSkuProdSync(DataRow _nRow, string _loadplace, bool _bMsgYn = false) {
			if (GVar.ConfigDB.GetValue("플레이오토20_상품연동", false.ToString()) == false.ToString()) { return false; }
			isValidateToken();

			string strQry = string.Empty;

			strQry += " SELECT a.sale_cd, a.sku_cd ";
			strQry += " FROM playauto20_prod_link AS a";
			strQry += " INNER JOIN playauto20_key AS b ON a.pt_kcode=b.code";
			strQry += " WHERE a.pcode=" + SqlNum(_nRow["code"].ToString());

			DataTable dt = GVar.Db.GetDataTable(strQry, true, false);
			if ((dt == null) || (dt.Rows.Count == 0)) { return false; }
			if (dt.Rows[0]["sale_cd"].ToString() == string.Empty) { return false; }

			string sTemp;
			string sCname;
			sCname = _nRow["makernm"].ToString();
			// The name column is concatenated as an object, so DBNull adds an empty string.
			sTemp = "[" + sCname + "] " + _nRow["name"];

			//플레이오토는 제조사명([]제외) 필수항목 mstprod.makernm NOT NULL
			// 공백까지 체크
			if (string.IsNullOrWhiteSpace(sCname)) { return false; }

			//플레이오토 상품명(sku_name) 글자수 100자 제한
			if (sTemp.Length > 100) { return false; }

			//플레이오토 상품명(sku_name) 사용불가문자 체크
			string checkExpr = @"^[가-힣a-zA-Z0-9\-_/~+\.,\(\)\{\}\[\]%&'\s]{1,100}$";
			if (!System.Text.RegularExpressions.Regex.IsMatch(sTemp, checkExpr)) { return false; }

			JObject jToken = new JObject();

			JObject jParam = new JObject();
			jParam.Add("sku_cd", dt.Rows[0]["sku_cd"].ToString());
			jParam.Add("barcode", _nRow["pce_bcode1"].ToString());
			if (_loadplace != string.Empty) {
				jParam.Add("stock_cd", _loadplace);
			}

			try {
				string searchURL = "https://openapi.playauto.io/api/stock/edit/v1.2";
				JObject Result = PlayAutoExecuteAPI(searchURL, "PUT", jParam, false);
				jToken = Result;

				if (jToken == null) { return false; }

				if (jToken["error_code"] != null) {
					if (jToken["error_code"].ToString().ToUpper() == "E1020") {
						if (RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key)) {
							Result = jToken = PlayAutoExecuteAPI(searchURL, "PUT", jParam, false);
							if (jToken == null) { return false; }
						}
					}
				}
				if (jToken["error_code"] != null) { // 2019-03-13 오류발생 오류코드, 메세지 표시하는 부분으로 변경
					var sErrCode = jToken["error_code"].ToString();
					var jToken2 = jToken["messages"];
					var sMessage = "";

					var jMsg = jToken2 as JArray;
					if (jMsg != null && jMsg.Count > 0) {
						for (int i = 0; i < jMsg.Count; i++) {
							if (i > 0) { sMessage += "\n"; }
							sMessage += jMsg[i];
						}
					}

					MessageBox.Show(string.Format("[{0}] {1}", sErrCode, sMessage), "플레이오토2.0 API 통신실패");
					return false;
				}
				if (Result == null) { return false; }

				string sResult = string.Empty;
				JToken jResult = Result.GetValue("result");
				sResult = jResult != null ? jResult.ToString() : "";
				if (sResult == "성공") {
					if (_bMsgYn) { MessageBox.Show("상품 바코드 동기화에 성공하였습니다.", Resources.Str01055); }
					return true;
				}
				return false;
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message, Resources.Str01055); }
				return false;
			}
		}

		#endregion
		#region - 메서드: PlayAutoOrderAdd - 주문등록 -

		// 2019-02-04 등록 : _dtMst = playauto20_ord_m, _dtDet = playauto20_ord_d
		// 등록 후 수정형태로는 불가(수정: 배송지정보(전체) 조회 -> sale_order -> order_search 로 다시 조회해오는 형태만 가능)
		public int PlayAutoOrderAdd(DataTable _dtMst, DataTable _dtDet, Action<string, string> _onError = null, Action<string, string> _onSuccess = null) {
			// Registers each master row of _dtMst as orders, one request per distinct pname among
			// its detail rows with seq above 0. It returns how many of those requests fully
			// succeeded. The ordering customer comes from the ccode of the first master row and is
			// used for every master. A missing required field shows a dialog and returns the count
			// so far; problems with single lines or replies go to _onError, and processing
			// continues.
			isValidateToken();

			if ((_dtMst == null) || (_dtMst.Rows.Count == 0)) return 0;
			if ((_dtDet == null) || (_dtDet.Rows.Count == 0)) return 0;

			string sQuery = string.Empty;
			sQuery = " SELECT comp_name, code2";
			sQuery += " FROM customers";
			sQuery += string.Format(" WHERE code={0}", GMod.ConvertToInt(_dtMst.Rows[0]["ccode"]));
			// The customer is looked up once; every master in the table is sent with this
			// customer's name and code2.
			DataRow dataRow = GVar.Db.GetDataRow(sQuery);
			if( dataRow == null) {
				MessageBox.Show("주문자 정보가 존재하지 않습니다. 주문자 정보를 확인해주세요.", "확인");
				return 0;
			}

			int affectCount = 0;
			foreach (DataRow dr in _dtMst.Rows) {
				string midx = dr["midx"].ToString();
				// The DataTable.Select expression is built from the midx text, so midx must be a
				// value the expression parser accepts, such as a number.
				DataRow[] selectRow = _dtDet.Select("midx=" + midx);
				if (selectRow.Length == 0) {
					if (_onError != null) _onError(midx, "주문 상품 없음");
					continue;
				}

				// 주문자 필수 항목 I/F
				if (dataRow["comp_name"].ToString().Trim() == string.Empty) {
					MessageBox.Show("[주문자명]은 필수항목 입니다!", "확인");
					return affectCount;
				}
				if (dataRow["code2"].ToString().Trim() == string.Empty) {
					MessageBox.Show("[주문자 핸드폰번호(거래처 관리코드)]는 필수항목 입니다!", "확인");
					return affectCount;
				}
				if (dr["consignee_name"].ToString().Trim() == string.Empty) {
					MessageBox.Show("[배송처명]은 필수항목 입니다!", "확인");
					return affectCount;
				}
				if (dr["consignee_hpno"].ToString().Trim() == string.Empty) {
					MessageBox.Show("[휴대전화]는 필수항목 입니다!", "확인");
					return affectCount;
				}
				if (dr["consignee_zipcode"].ToString().Trim() == string.Empty) {
					MessageBox.Show("[우편번호]는 필수항목 입니다!", "확인");
					return affectCount;
				}
				// The two address parts are trimmed and joined for this test, so it fails only
				// when both are blank. The address that is sent joins them with one space when the
				// detail part is non-blank.
				if (dr["consignee_addr_m"].ToString().Trim() + dr["consignee_addr_d"].ToString().Trim() == string.Empty) {
					MessageBox.Show("[배송주소]는 필수항목 입니다!", "확인");
					return affectCount;
				}
				// The product name check looks at the first detail row of the master, whatever its
				// seq.
				if (selectRow[0]["pname"].ToString().Trim() == string.Empty) {
					MessageBox.Show("[주문 상품명]은 필수항목 입니다!", "확인");
					return affectCount;
				}

				// 전송처리
				string oaddr = dr["consignee_addr_m"].ToString();
				if (dr["consignee_addr_d"].ToString().Trim() != string.Empty) { oaddr += " " + dr["consignee_addr_d"].ToString(); }

				// 정보 요약을 확인해보니 묶음명(shop_sale_name)은 '몰 상품명' 을 가리킴.
				JObject objParam = new JObject();
				objParam.Add("custom_shop_cd", "UPRB");	// 직접연결 몰코드
				objParam.Add("custom_shop_id", "shop01");		// 직접연결 아이디
				objParam.Add("order_name", dataRow["comp_name"].ToString());                  // 주문자명 							거래처(customers).comp_name
				objParam.Add("order_htel", dataRow["code2"].ToString());						// 주문자 핸드폰번호			거래처(customers).code2
				objParam.Add("to_name", dr["consignee_name"].ToString());	// 수취인명					playauto20_ord_m.consignee_name
				objParam.Add("to_htel", dr["consignee_hpno"].ToString());	// 수취인 핸드폰번호			playauto20_ord_m.consignee_hpno
				objParam.Add("to_zipcd", dr["consignee_zipcode"].ToString());  // 수취인 우편번호			playauto20_ord_m.consignee_zipcode
				objParam.Add("to_addr1", oaddr);						// 수취인 배송주소	m.consignee_addr_m + " " + m.consignee_addr_d (필수)
				objParam.Add("shop_ord_no", midx);									// 주문번호
				objParam.Add("ship_method", "무료배송");	// 배송방법
				objParam.Add("ship_cost", 0);									// 배송비용(필수)
				objParam.Add("ship_msg", dr["transport_msg"].ToString());	//배송메세지(선택사항)

				// pname(상품명) 기준으로 그룹을 만들어 상품별로 전송함
				IEnumerable<IGrouping<string, DataRow>> pnameGroup = selectRow.Where(d => GMod.ConvertToInt(d["seq"]) > 0).GroupBy(d => d["pname"].ToString());
				// One progress dialog per master row, sized to that master's number of pname
				// groups.
				ProgressDialog dlg = new ProgressDialog();
				dlg.Show(Application.Current.MainWindow, "주문자료 전송중...", pnameGroup.Count());
				foreach (IGrouping<string, DataRow> pname in pnameGroup) {
					// A deep copy is needed because JObject.Add throws when a property already
					// exists, and each group adds its own shop_sale_name and opts.
					JObject newObjParam = new JObject(objParam);	// 새로운 상품 생성시마다 CLONE형식으로 처리
					JArray arrayData = new JArray();
					// Set when any row of this group is skipped. The remaining rows are still
					// sent, but the group is then neither counted nor given a stored bundle
					// number.
					bool orderChkDt = false;
					foreach (DataRow data in pname) {
						// 주문상품메세지 필수항목 체크
						if (data["pnorm"].ToString().Trim() == string.Empty) {
							if (_onError != null) _onError(midx, string.Format("seq={0} [{1}] [옵션명(규격)] 필수항목 누락", data["seq"], pname.Key));
							orderChkDt = true;
							continue;
						}
						if (data["price"].ToString().Trim() == string.Empty) {
							if (_onError != null) _onError(midx, string.Format("seq={0} [{1}] [판매가] 필수항목 누락", data["seq"], pname.Key));
							orderChkDt = true;
							continue;
						}
						if (data["qty"].ToString().Trim() == string.Empty) {
							if (_onError != null) _onError(midx, string.Format("seq={0} [{1}] [판매수량] 필수항목 누락", data["seq"], pname.Key));
							orderChkDt = true;
							continue;
						}
						//SKU상품코드(sku_cd) 빈값이면 플레이오토로부터 오류반송되어옴.
						//상품코드(user_define4) 필수체크
						if (data["user_define4"].ToString().Trim() == string.Empty) {
							if (_onError != null) _onError(midx, string.Format("seq={0} [{1}] [SKU코드] 필수항목 누락", data["seq"], pname.Key));
							orderChkDt = true;
							continue;
						}

						JObject childObjParam = new JObject();
						childObjParam.Add("opt_name", data["pnorm"].ToString());                 // 옵션명(규격)           sale_ord_d.pnorm
						childObjParam.Add("sale_price", GMod.ConvertToInt(data["price"]));          // 판매가(필수)			 sale_ord_d.price
						childObjParam.Add("sale_cnt", GMod.ConvertToInt(data["qty"]));              // 판매수량			 sale_ord_d.qty
						childObjParam.Add("sku_cd", data["user_define4"].ToString());           // 상품코드			 sale_ord_d.user_define4

						arrayData.Add(childObjParam);
					}
					// A group with no valid rows is reported and skipped without a request, and
					// the progress dialog is not advanced for it.
					if (arrayData.Count() == 0) {
						if (_onError != null) _onError(midx, "[" + pname.Key + "] 유효한 옵션 항목 없음");
						continue;
					}
					else {
						newObjParam.Add("shop_sale_name", pname.Key);
						newObjParam.Add("opts", arrayData);
						try {
							string searchURL = "https://openapi.playauto.io/api/order/add";
							JObject Result = PlayAutoExecuteAPI(searchURL, "POST", newObjParam, false);
							if (Result == null) {
								// A null reply shows a dialog for this group, then moves on to the
								// next group without the pause or progress step.
								MessageBox.Show("[" + pname.Key + "] 플레이오토 API서버 응답없음", "확인");
								continue;
							}

							// E1020 gets a new token and repeats the same request once.
							if (Result["error_code"] != null && Result["error_code"].ToString().ToUpper() == "E1020") {
								// token 인증체크
								if (RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key)) {
									//API Sending
									Result = PlayAutoExecuteAPI(searchURL, "POST", newObjParam, false);
									if (Result == null) {
										MessageBox.Show("[" + pname.Key + "] 플레이오토 API서버 응답없음", "확인");
										continue;
									}
								}
							}
							if (Result["error_code"] != null) { // 2019-03-13 오류발생 오류코드, 메세지 표시하는 부분으로 변경
								var sErrCode = Result["error_code"].ToString();

								var jToken2 = Result["messages"];
								var sMessage = "";

								var jMsg = jToken2 as JArray;
								if (jMsg != null && jMsg.Count > 0) {
									for (int i = 0; i < jMsg.Count; i++) {
										if (i > 0) { sMessage += "\n"; }
										sMessage += jMsg[i];
									}
								}
								if (_onError != null) _onError(midx, "[" + pname.Key + "] [" + sErrCode + "] " + sMessage);
								continue;
							}
							// Registration success is read from status, not result. Any other
							// reply goes to _onError with its bundle number and message.
							if (Result["status"] != null && Result["status"].ToString() == "성공") {
								// 플레이오토 묶음번호 차후 운송장 전송을 위해 테이블 update
								string sBundleNo = Result["bundle_no"] != null ? Result["bundle_no"].ToString() : "";
								// The bundle number is written only when the reply has one and no
								// row in the group was skipped.
								if (!string.IsNullOrEmpty(sBundleNo) && !orderChkDt) {
									GVar.Db.ExecuteNonQuerySilent(string.Format("UPDATE sale_ord_m SET bundle_no='{0}' WHERE midx={1}", SqlText(sBundleNo), SqlNum(midx)));
									if (_onSuccess != null) _onSuccess(midx, sBundleNo);
								}

								if (!orderChkDt) {
									affectCount++;
								}
							}
							else if (_onError != null) _onError(midx, string.Format("[{0}] 묶음번호 {1}: {2}", pname.Key, Result["bundle_no"], Result["message"]));
						}
						catch (Exception ex) {
							MessageBox.Show(ex.Message, Resources.Str01055);
						}
						dlg.Increase();
						// Each group that reaches this point waits 400 ms after its request.
						System.Threading.Thread.Sleep(400);     // 플레이오토2.0 부하방지
					}
				}
				// The dialog closes after each master row's groups, and the next master creates a
				// new one.
				dlg.Close();
			}
			return affectCount;
		}

		/// <summary>
		/// Maps a freight code to a shipping-method label: 1 gives prepaid, 2 gives collect on
		/// delivery, and any other value, null included, gives the free-shipping label that
		/// PlayAutoOrderAdd sends as a literal.
		/// </summary>
		string ConvFreightTerm(string _freightTerm) {
			switch (_freightTerm) {
				case "1":
					return "선결제";
				case "2":
					return "착불";
				default:
					return "무료배송";
			}
		}

		#endregion

		#region - 메서드: 작업공통사항 -
		/// <summary>
		/// Shared write call. It sends _jParam with _method, adds the API key and current token,
		/// and parses the reply as one object, unwrapping an array reply the same way as
		/// GetPlayAutoMallJson. It neither renews the token nor waits for the call spacing, so its
		/// callers run isValidateToken first. Every exception, HTTP error statuses included,
		/// returns null, so an error body reaches the caller only when it comes with a success
		/// status.
		/// </summary>
		public JObject PlayAutoExecuteAPI(string _url, string _method, JObject _jParam, bool _bMsgYn = false) {
			try {
				ServicePointManager.SecurityProtocol = (SecurityProtocolType)0x3FF0;

				var request = (HttpWebRequest)WebRequest.Create(_url);
				request.Method = _method;
				request.ContentType = "application/json";
				request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");
				request.Headers.Add("Authorization", "Token " + PlayAuto20authInfo.token);

				string postData = _jParam.ToString();

				using (var writer = new StreamWriter(request.GetRequestStream())) {
					writer.Write(postData);
				}

				string result = string.Empty;
				using (var response = (HttpWebResponse)request.GetResponse()) {
					using (var stream = new StreamReader(response.GetResponseStream())) {
						if (response.StatusCode == HttpStatusCode.OK) {
							result = stream.ReadToEnd();
						}
						if (result.Equals(string.Empty)) { return null; }

						if (result.Length > 1) {
							if (result.Substring(0, 1) == "[" && result.Substring(result.Length - 1, 1) == "]") {
								result = JsonFinialCheck(result.TrimStart(new char[1] { '[' }).TrimEnd(new char[1] { ']' }));
							}
						}
						return JObject.Parse(result);
					}
				}
			}
			catch (Exception ex) {
				if (_bMsgYn) { MessageBox.Show(ex.Message); }
				return null;
			}
		}

		#endregion
		#region - 메서드: 운송장번호 전송 -

		/// <summary>
		/// Sends invoice numbers for bundles in one request. Rows that already carry a msg are
		/// copied to _errDt and not sent; the rest are sent with carrier code 4. Returns false when
		/// nothing was sendable, when the call returns nothing or when an E1020 entry appears.
		/// Otherwise it returns true, with each non-success entry added to _errDt. Exceptions from
		/// the call are not caught here.
		/// </summary>
		public bool UpdateSetInvoice(DataTable _dt, bool _chage_complete, out DataTable _errDt) {
			JObject objParam = new JObject();
			JArray objOrders = new JArray();
			// The error table is built here with bundle_no, invc_no and msg columns, so callers
			// always get a table, even when false is returned.
			_errDt = new DataTable();

			DataColumn ediColumn = new DataColumn("bundle_no", typeof(string));
			_errDt.Columns.Add(ediColumn);
			DataColumn supColumn = new DataColumn("invc_no", typeof(string));
			_errDt.Columns.Add(supColumn);
			DataColumn pnameColumn = new DataColumn("msg", typeof(string));
			_errDt.Columns.Add(pnameColumn);

			foreach (DataRow dr in _dt.Rows) {
				if (dr["msg"].ToString() != string.Empty) {
					DataRow row = _errDt.NewRow();
					row["bundle_no"] = dr["bundle_no"].ToString();
					row["invc_no"] = dr["invc_no"].ToString();
					row["msg"] = dr["msg"].ToString();
					_errDt.Rows.Add(row);
					continue;
				}

				JObject subChild = new JObject();
				subChild.Add("bundle_no", dr["bundle_no"].ToString());
				subChild.Add("carr_no", "4");
				subChild.Add("invoice_no", dr["invc_no"].ToString());
				objOrders.Add(subChild);

			}
			if (objOrders.Count == 0) { return false; }

			objParam.Add("orders", objOrders);
			// overwrite is always sent as true, and change_complete takes the caller's flag for
			// the whole batch.
			objParam.Add("overwrite", true);
			objParam.Add("change_complete", _chage_complete);

			JArray jToken = UpdatePlayAutoMallJson(objParam);
			if (jToken == null) {
				DataRow newRow = _errDt.NewRow();
				newRow["bundle_no"] = "";
				newRow["invc_no"] = "";
				newRow["msg"] = "플레이오토 API 통신 에러!";
				_errDt.Rows.Add(newRow);
				return false;
			}
			// Each reply entry without the success result becomes an error row with its bundle_no
			// and the text of its messages array.
			foreach (JObject jVal in jToken) {
				DataRow newRow = _errDt.NewRow();
				if (jVal["result"] == null || jVal["result"].ToString() != "성공") {
					if (jVal["error_code"] != null && jVal["error_code"].ToString().ToUpper() == "E1020") {
						if (RequestAccessToken(GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토20_인증방식", "0")), PlayAuto20authInfo.Mail_id, PlayAuto20authInfo.Mail_pw, PlayAuto20authInfo.auth_key)) {
							jToken = UpdatePlayAutoMallJson(objParam);
						}
						// Once the E1020 branch is taken, this test is always true, so the loop
						// ends with false after one dialog, whether or not the new token was
						// obtained.
						if (jVal["error_code"] != null) { // 2019-03-13 오류발생 오류코드, 메세지 표시하는 부분으로 변경
							var sErrCode = jVal["error_code"].ToString();
							var jToken2 = jVal["messages"];
							var sMessage = "";

							var jMsg = jToken2 as JArray;
							if (jMsg != null && jMsg.Count > 0) {
								for (int i = 0; i < jMsg.Count; i++) {
									if (i > 0) { sMessage += "\n"; }
									sMessage += jMsg[i];
								}
							}

							MessageBox.Show(string.Format("[{0}] {1}", sErrCode, sMessage), "플레이오토2.0 API 통신실패");

							newRow["bundle_no"] = "";
							newRow["invc_no"] = "";
							newRow["msg"] = sMessage;
							_errDt.Rows.Add(newRow);
							return false;
						}
					}
					newRow["bundle_no"] = jVal["bundle_no"].ToString();
					newRow["msg"] = jVal["messages"].ToString();
					_errDt.Rows.Add(newRow);
				}
			}
			return true;
		}

		/// <summary>
		/// Sends the invoice payload as a PUT with the API key and current token, after renewing
		/// the token, and parses the reply as a JSON array of per-order results. A success status
		/// other than 200, or an empty body, returns null; exceptions reach the caller. The call
		/// spacing is not applied.
		/// </summary>
		public JArray UpdatePlayAutoMallJson(JObject _jsonData) {
			string searchURL = "https://openapi.playauto.io/api/order/setInvoice/v1.1";
			isValidateToken();

			var request = (HttpWebRequest)WebRequest.Create(searchURL);
			request.Method = "PUT";
			request.ContentType = "application/json";
			request.Headers.Add("X-API-KEY", PlayAuto20authInfo.Api_key ?? "");
			request.Headers.Add("Authorization", "Token " + PlayAuto20authInfo.token);

			byte[] sendData = UTF8Encoding.UTF8.GetBytes(_jsonData.ToString());
			request.ContentLength = sendData.Length;
			using (Stream sendStream = request.GetRequestStream()) {
				sendStream.Write(sendData, 0, sendData.Length);
			}

			string result = string.Empty;
			using (var response = (HttpWebResponse)request.GetResponse()) {
				using (var stream = new StreamReader(response.GetResponseStream())) {
					if (response.StatusCode == HttpStatusCode.OK) {
						result = stream.ReadToEnd();
					}
					if (result.Equals(string.Empty)) { return null; }

					return JArray.Parse(result);
				}
			}
		}

		#endregion




		#region - 메서드: ProdSyncCheckYn - 마스터상품 매핑(기존 매핑 삭제 후 등록) -

		/// <summary>
		/// Replaces one product mapping for key _sPlayAutoProdKey and product _pcode by deleting
		/// the matching old rows and inserting the new one. With _iautoyn 1, every auto mapping of
		/// the product is deleted. Otherwise rows match by listing number and SKU code, or by names
		/// when the listing number is empty. The delete runs on its own before the insert, so a
		/// failed insert leaves the old mapping removed. Returns false when the insert affects no
		/// row or anything throws.
		/// </summary>
		public bool ProdSyncCheckYn(Database _db, string _sPlayAutoProdKey, string _pt_prod_no, string _pt_prod_name, string _pt_sku_cd, string _pt_sku_name, string _pcode, int _iautoyn, out string _sMsg, bool _bMsgYn = true) {
			_sMsg = string.Empty;

			try {
				string sQuery = string.Empty;

				sQuery = "DELETE FROM playauto20_prod ";
				sQuery += " WHERE pt_kcode =" + SqlNum(_sPlayAutoProdKey);
				// pcode is compared as quoted text here but inserted below as a number through
				// SqlNum.
				sQuery += "   AND pcode = '" + SqlText(_pcode) + "'";

				if (_iautoyn == 1) {
					sQuery += " AND autoyn =1";
				}
				else {
					if (_pt_prod_no != string.Empty) {
						sQuery += "   AND pt_prod_no = '" + SqlText(_pt_prod_no) + "'";
						sQuery += "   AND pt_sku_cd = '" + SqlText(_pt_sku_cd) + "'";
					}
					else {
						sQuery += "   AND pt_prod_name = '" + SqlText(_pt_prod_name) + "'";
						sQuery += "   AND pt_sku_name = '" + SqlText(_pt_sku_name) + "'";
					}
				}
				_db.ExecuteNonQuerySilent(sQuery);

				sQuery = string.Format("INSERT INTO {0} (pt_kcode, pcode, pt_prod_no, pt_prod_name, pt_sku_cd, pt_sku_name, autoyn,  data_created, data_creator, data_updater) VALUES (", "playauto20_prod");
				sQuery += " " + SqlNum(_sPlayAutoProdKey);
				sQuery += ", " + SqlNum(_pcode);
				sQuery += ", '" + SqlText(_pt_prod_no) + "'";
				sQuery += ", '" + SqlText(_pt_prod_name) + "'";
				sQuery += ", '" + SqlText(_pt_sku_cd) + "'";
				sQuery += ", '" + SqlText(_pt_sku_name) + "'";
				sQuery += ", " + _iautoyn;
				sQuery += ", NOW()";
				// The logged-in user is stored as both creator and updater.
				sQuery += ", " + GVar.LoginUser.UserCode;
				sQuery += ", " + GVar.LoginUser.UserCode;
				sQuery += " )";
				if (_db.ExecuteNonQuerySilent(sQuery) <= 0) { return false; }

				return true;
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Deletes one product mapping matched by key, product, listing number and SKU code. It
		/// returns true unless an exception occurs, including when no row matched.
		/// </summary>
		public bool ProdSyncDel(Database _db, string _sPlayAutoProdKey, string _pt_prod_no, string _pt_sku_cd, string _pcode) {
			try {
				string sQuery = string.Empty;

				sQuery = "DELETE FROM playauto20_prod ";
				sQuery += " WHERE pt_kcode =" + SqlNum(_sPlayAutoProdKey);
				sQuery += "   AND pcode = '" + SqlText(_pcode) + "'";
				sQuery += "   AND pt_prod_no = '" + SqlText(_pt_prod_no) + "'";
				sQuery += "   AND pt_sku_cd = '" + SqlText(_pt_sku_cd) + "'";
				_db.ExecuteNonQuerySilent(sQuery);

				return true;
			}
			catch {
				return false;
			}
		}

		#endregion
		#region - 메서드: CustSyncCheckYn - 거래처 매핑(기존 매핑 삭제 후 등록) -

		/// <summary>
		/// Replaces one customer mapping: the row with the same key, customer, order name and phone
		/// numbers is deleted and inserted again with map_type 1. True means only that no exception
		/// occurred.
		/// </summary>
		public bool CustSyncCheckYn(Database _db, string _sCCode, string _sPlayAutoProdKey, string _sOrderName, string _sOrderTel, string _sOrderHTel,
			out string _sMsg, bool _bMsgYn = true) {
			_sMsg = string.Empty;

			try {
				string sQuery = string.Empty;

				sQuery = "DELETE FROM playauto20_custmap ";
				sQuery += " WHERE pt_kcode =" + SqlNum(_sPlayAutoProdKey);
				sQuery += "   AND ccode =" + SqlNum(_sCCode);
				sQuery += "   AND order_name ='" + SqlText(_sOrderName) + "'";
				sQuery += "   AND order_tel ='" + SqlText(_sOrderTel) + "'";
				sQuery += "   AND order_htel ='" + SqlText(_sOrderHTel) + "'";

				_db.ExecuteNonQuerySilent(sQuery);

				sQuery = string.Format("INSERT INTO {0} (pt_kcode, map_type, ccode, order_name, order_tel, order_htel) VALUES (", "playauto20_custmap");

				sQuery += SqlNum(_sPlayAutoProdKey);
				sQuery += ", " + 1;
				sQuery += ", " + SqlNum(_sCCode);
				sQuery += ", '" + SqlText(_sOrderName) + "'";
				sQuery += ", '" + SqlText(_sOrderTel) + "'";
				sQuery += ", '" + SqlText(_sOrderHTel) + "'";
				sQuery += ") ";

				_db.ExecuteNonQuerySilent(sQuery);

				return true;
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Deletes one customer mapping. It returns true only when _sOrderName is non-empty,
		/// whether or not a row was deleted. Here ccode is compared as quoted text, while
		/// CustSyncCheckYn passes it through SqlNum.
		/// </summary>
		public bool CustSyncDel(Database _db, string _sPlayAutoProdKey, string _sCCode, string _sOrderName, string _sOrderTel, string _sOrderHTel) {
			try {
				string sQuery = string.Empty;

				sQuery = "DELETE FROM playauto20_custmap ";
				sQuery += " WHERE pt_kcode =" + SqlNum(_sPlayAutoProdKey);
				sQuery += "   AND ccode = '" + SqlText(_sCCode) + "'";
				sQuery += "   AND order_name = '" + SqlText(_sOrderName) + "'";
				sQuery += "   AND order_tel = '" + SqlText(_sOrderTel) + "'";
				sQuery += "   AND order_htel = '" + SqlText(_sOrderHTel) + "'";
				_db.ExecuteNonQuerySilent(sQuery);

				return _sOrderName != "";
			}
			catch {
				return false;
			}
		}

		#endregion


		#region - 메서드: GetPlayAutoMstProdSearchEmptyTable - 계정별 상품 조회 DATATABLE -

		/// <summary>
		/// Builds a new empty product schema on each call. Listing fields come first, option fields
		/// carry the opt_ prefix, the notice fields follow and the count columns come last.
		/// PlayAutoStockSync and PlayAutoStockUpdate also use this schema to carry SKU and depot
		/// into the stock calls.
		/// </summary>
		public DataTable GetPlayAutoProdSearchEmptyTable() {
			DataTable _result = new DataTable() {
				Columns = {
					new DataColumn("sol_no", typeof(int)),
					new DataColumn("ol_shop_no", typeof(int)),
					new DataColumn("c_sale_cd", typeof(string)),
					new DataColumn("shop_cd", typeof(string)),
					new DataColumn("shop_name", typeof(string)),
					new DataColumn("shop_id", typeof(string)),
					new DataColumn("shop_info", typeof(string)),
					new DataColumn("template_no", typeof(int)),
					new DataColumn("shop_sale_name_addcontent_no", typeof(string)),
					new DataColumn("addcontent_no", typeof(string)),
					new DataColumn("shop_sale_name", typeof(string)),
					new DataColumn("sale_status", typeof(string)),
					new DataColumn("sale_cnt_limit", typeof(int)),
					new DataColumn("sale_price", typeof(int)),
					new DataColumn("cost_price", typeof(int)),
					new DataColumn("supply_price", typeof(int)),
					new DataColumn("street_price", typeof(int)),
					new DataColumn("opt_type", typeof(string)),
					new DataColumn("input_opt_names", typeof(string)),
					new DataColumn("tax_type", typeof(string)),
					new DataColumn("ship_price_type", typeof(string)),
					new DataColumn("ship_price", typeof(string)),
					new DataColumn("shop_sale_no", typeof(string)),
					new DataColumn("sale_img1", typeof(string)),
					new DataColumn("sale_img2", typeof(string)),
					new DataColumn("sale_img3", typeof(string)),
					new DataColumn("sale_img4", typeof(string)),
					new DataColumn("sale_img5", typeof(string)),
					new DataColumn("sale_img6", typeof(string)),
					new DataColumn("sale_img7", typeof(string)),
					new DataColumn("sale_img8", typeof(string)),
					new DataColumn("sale_img9", typeof(string)),
					new DataColumn("sale_img10", typeof(string)),
					new DataColumn("sale_img11", typeof(string)),
					new DataColumn("detail_desc", typeof(string)),
					new DataColumn("keywords", typeof(string)),
					new DataColumn("model", typeof(string)),
					new DataColumn("model_no", typeof(string)),
					new DataColumn("brand", typeof(string)),
					new DataColumn("maker", typeof(string)),
					new DataColumn("wdate", typeof(string)),
					new DataColumn("mdate", typeof(string)),
					new DataColumn("std_ol_yn", typeof(string)),
					new DataColumn("opt_sale_opt_seq", typeof(int)),
					new DataColumn("opt_deal_type", typeof(string)),
					new DataColumn("opt_opt_sort1", typeof(string)),
					new DataColumn("opt_opt_sort2", typeof(string)),
					new DataColumn("opt_opt_sort3", typeof(string)),
					new DataColumn("opt_opt_name1", typeof(string)),
					new DataColumn("opt_opt_name2", typeof(string)),
					new DataColumn("opt_opt_name3", typeof(string)),
					new DataColumn("opt_opt_status", typeof(string)),
					new DataColumn("opt_add_item_name", typeof(string)),
					new DataColumn("opt_add_item_opt_name", typeof(string)),
					new DataColumn("opt_opt_add_price", typeof(int)),
					new DataColumn("opt_prod_no", typeof(string)),
					new DataColumn("opt_sku_cd", typeof(string)),
					new DataColumn("opt_prod_name", typeof(string)),
					new DataColumn("opt_stock_cd", typeof(string)),
					new DataColumn("opt_stock_cnt", typeof(string)),
					new DataColumn("opt_model_no", typeof(string)),
					new DataColumn("opt_pack_unit", typeof(string)),
					new DataColumn("opt_depot_no", typeof(string)),
					new DataColumn("opt_set_cd", typeof(string)),
					new DataColumn("opt_set_name", typeof(string)),
					new DataColumn("opt_set_sale_price", typeof(string)),
					new DataColumn("infoCode", typeof(string)),
					new DataColumn("infoName", typeof(string)),
					new DataColumn("infoDetail", typeof(string)),
					new DataColumn("ol_count", typeof(int)),
					new DataColumn("normal_count", typeof(int)),
					new DataColumn("single_count", typeof(int)),
				}
			};

			return _result;
		}

		#endregion
		#region - 메서드: GetPlayAutoSetProdSearchEmptyTable - 계정별 세트상품 조회 DATATABLE -

		/// <summary>
		/// Builds a new empty set schema; PlayAutoSyncSetProdSearch fills one row of it.
		/// </summary>
		public DataTable GetPlayAutoSetProdSearchEmptyTable() {
			DataTable _result = new DataTable() {
				Columns = {
					new DataColumn("set_no", typeof(int)),
					new DataColumn("sol_no", typeof(int)),
					new DataColumn("depot_no", typeof(int)),
					new DataColumn("wdate", typeof(string)),
					new DataColumn("mdate", typeof(string)),
					new DataColumn("set_cd", typeof(string)),
					new DataColumn("set_name", typeof(string)),
					new DataColumn("set_status", typeof(string)),
					new DataColumn("sale_price", typeof(int)),
					new DataColumn("use_sale_cnt_limit_yn", typeof(int)),
					new DataColumn("sale_cnt_limit", typeof(int)),
					new DataColumn("main_prod_no", typeof(int)),
					new DataColumn("delivery_vendor_name", typeof(string)),
					new DataColumn("set_prod_cnt", typeof(int)),
					new DataColumn("set_sku_cds", typeof(string)),
					new DataColumn("link_yn", typeof(int)),
					new DataColumn("link_ord_yn", typeof(int)),
				}
			};

			return _result;
		}

		#endregion
		#region - 메서드: GetPlayAutoOrderMainSerchEmptyTable - 주문 기본 조회 DATATABLE -

		/// <summary>
		/// Builds a new empty order schema. The plain columns mirror the order reply, and the gf_
		/// and sku_ columns hold the gift_rule and results_prod matches. The search methods here do
		/// not fill the total and link columns. Extra column pairs appear only when the matching
		/// add-on flags are on, so code that reads them must check the same flags.
		/// </summary>
		public DataTable GetPlayAutoOrderMainSerchEmptyTable() {
			DataTable _result = new DataTable();

			_result.Columns.Add(new DataColumn("sol_no", typeof(int)));//DB
			_result.Columns.Add(new DataColumn("uniq", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("ori_uniq", typeof(string)));
			_result.Columns.Add(new DataColumn("bundle_no", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("ord_status", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_name", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_id", typeof(string)));
			_result.Columns.Add(new DataColumn("seller_nick", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_ord_no", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_sale_no", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("shop_sale_name", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("shop_sku_cd", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("shop_opt_name", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("sale_cnt", typeof(int)));//DB
			_result.Columns.Add(new DataColumn("shop_add_opt_name", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("wdate", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("ord_time", typeof(string)));
			_result.Columns.Add(new DataColumn("pay_time", typeof(string)));//DB
			_result.Columns.Add(new DataColumn("ord_confirm_time", typeof(string)));
			_result.Columns.Add(new DataColumn("claim_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_method", typeof(string)));
			_result.Columns.Add(new DataColumn("carr_no", typeof(int)));
			_result.Columns.Add(new DataColumn("carr_ser_no", typeof(int)));
			_result.Columns.Add(new DataColumn("carr_name", typeof(string)));
			_result.Columns.Add(new DataColumn("carr_ser_name", typeof(string)));
			_result.Columns.Add(new DataColumn("invoice_no", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_plan_date", typeof(string)));
			_result.Columns.Add(new DataColumn("out_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_hope_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_msg", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_cost", typeof(int)));
			_result.Columns.Add(new DataColumn("out_order_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_delay_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("order_name", typeof(string)));
			_result.Columns.Add(new DataColumn("order_id", typeof(string)));
			_result.Columns.Add(new DataColumn("order_tel", typeof(string)));
			_result.Columns.Add(new DataColumn("order_htel", typeof(string)));
			_result.Columns.Add(new DataColumn("order_email", typeof(string)));
			_result.Columns.Add(new DataColumn("to_ctry_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("to_name", typeof(string)));
			_result.Columns.Add(new DataColumn("to_tel", typeof(string)));
			_result.Columns.Add(new DataColumn("to_htel", typeof(string)));
			_result.Columns.Add(new DataColumn("to_addr1", typeof(string)));
			_result.Columns.Add(new DataColumn("to_addr2", typeof(string)));
			_result.Columns.Add(new DataColumn("to_zipcd", typeof(string)));
			_result.Columns.Add(new DataColumn("pay_amt", typeof(int)));
			_result.Columns.Add(new DataColumn("discount_amt", typeof(int)));
			_result.Columns.Add(new DataColumn("shop_discount", typeof(int)));
			_result.Columns.Add(new DataColumn("seller_discount", typeof(int)));
			_result.Columns.Add(new DataColumn("coupon_discount", typeof(int)));
			_result.Columns.Add(new DataColumn("point_discount", typeof(int)));
			_result.Columns.Add(new DataColumn("sales", typeof(int)));
			_result.Columns.Add(new DataColumn("sales_tax", typeof(int)));
			_result.Columns.Add(new DataColumn("shop_cost_price", typeof(int)));
			_result.Columns.Add(new DataColumn("shop_supply_price", typeof(int)));
			_result.Columns.Add(new DataColumn("c_sale_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_curr_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("gprivate_no", typeof(string)));
			_result.Columns.Add(new DataColumn("barcode", typeof(string)));
			_result.Columns.Add(new DataColumn("depot_no", typeof(int)));
			_result.Columns.Add(new DataColumn("depot_name", typeof(string)));
			_result.Columns.Add(new DataColumn("invoice_send_time", typeof(string)));
			_result.Columns.Add(new DataColumn("gift_name", typeof(string)));
			_result.Columns.Add(new DataColumn("map_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("ship_avail_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("ship_unable_reason", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_status_msg", typeof(string)));
			_result.Columns.Add(new DataColumn("exchange_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("memo_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("bundle_avail_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("set_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("set_no", typeof(int)));
			_result.Columns.Add(new DataColumn("pack_unit", typeof(int)));
			_result.Columns.Add(new DataColumn("out_cnt", typeof(int)));
			_result.Columns.Add(new DataColumn("set_name", typeof(string)));
			_result.Columns.Add(new DataColumn("pay_method", typeof(string)));
			_result.Columns.Add(new DataColumn("notice_msg", typeof(string)));
			_result.Columns.Add(new DataColumn("order_msg", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_ship_no", typeof(string)));
			_result.Columns.Add(new DataColumn("return_wdate", typeof(string)));
			_result.Columns.Add(new DataColumn("return_carr_no", typeof(int)));
			_result.Columns.Add(new DataColumn("return_carr_id", typeof(string)));
			_result.Columns.Add(new DataColumn("return_invoice_no", typeof(string)));
			_result.Columns.Add(new DataColumn("ori_bundle_no", typeof(string)));
			_result.Columns.Add(new DataColumn("pa_shop_cd", typeof(string)));

			// 1. 사은품:값 세팅
			_result.Columns.Add(new DataColumn("gf_name", typeof(string)));
			_result.Columns.Add(new DataColumn("gf_sku_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("gf_count", typeof(int)));
			_result.Columns.Add(new DataColumn("gf_gift_name", typeof(string)));
			_result.Columns.Add(new DataColumn("gf_gift_rule_name", typeof(string)));

			// 2. 주문상품:값 세팅
			_result.Columns.Add(new DataColumn("sku_sol_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_uniq", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_bundle_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_ord_opt_seq", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_set_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_set_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_add_opt_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_ord_opt_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_prod_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_prod_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_attri", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_sku_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_stock_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_bundle_avail_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_barcode", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_model", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_prod_img", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_opt_sale_cnt", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_pack_unit", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_supp_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_supp_name", typeof(string)));

			// 3. API 호출방식
			_result.Columns.Add(new DataColumn("api_read_time", typeof(string)));
			_result.Columns.Add(new DataColumn("api_read_status", typeof(string)));

			// 4. API 주문 조회시 총건수
			_result.Columns.Add(new DataColumn("recordsTotal", typeof(int)));
			_result.Columns.Add(new DataColumn("recordsFiltered", typeof(int)));
			_result.Columns.Add(new DataColumn("recordsTotalCount", typeof(int)));                  // 검색기간내 총 주문 건수


			// 5. 판매주문 / 주문등록을 위한 페이지 정보 2019-02-19
			_result.Columns.Add(new DataColumn("sale_midx", typeof(string)));
			_result.Columns.Add(new DataColumn("sale_seq", typeof(string)));

			_result.Columns.Add(new DataColumn("ord_midx", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_seq", typeof(string)));

			_result.Columns.Add(new DataColumn("sale_trans", typeof(string)));
			_result.Columns.Add(new DataColumn("order_trans", typeof(string)));

			if (GVar.ConfigDB.AddonMarsaYn) {
				_result.Columns.Add(new DataColumn("sale_ss_midx", typeof(string)));
				_result.Columns.Add(new DataColumn("sale_ss_trans", typeof(string)));
			}
			if (GVar.ConfigDB.AddonChltmdans) {
				_result.Columns.Add(new DataColumn("request_midx", typeof(string)));
				_result.Columns.Add(new DataColumn("request_trans", typeof(string)));
			}

			_result.Columns.Add(new DataColumn("delivery_type", typeof(string)));

			return _result;
		}

		#endregion
		#region - 메서드: GetPlayAutoOrderDetailSerchEmptyTable - 주문상세 조회 DATATABLE -

		/// <summary>
		/// Builds a new empty detail schema for PlayAutoOrderSearchDetail. The optional sections
		/// use the sku_, opt_ and memo_ prefixes, and a further group of link and detail_ columns
		/// is left empty by the detail method.
		/// </summary>
		public DataTable GetPlayAutoOrderDetailSerchEmptyTable() {
			DataTable _result = new DataTable();

			// 1. 주문상세:값 세팅
			_result.Columns.Add(new DataColumn("sol_no", typeof(int)));
			_result.Columns.Add(new DataColumn("uniq", typeof(string)));
			_result.Columns.Add(new DataColumn("ori_uniq", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_opt_seq", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_name", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_etc", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_id", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_ord_no", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_status", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_confirm_time", typeof(string)));
			_result.Columns.Add(new DataColumn("claim_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_hope_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_status_msg", typeof(string)));
			_result.Columns.Add(new DataColumn("order_name", typeof(string)));
			_result.Columns.Add(new DataColumn("order_id", typeof(string)));
			_result.Columns.Add(new DataColumn("order_tel", typeof(string)));
			_result.Columns.Add(new DataColumn("order_htel", typeof(string)));
			_result.Columns.Add(new DataColumn("order_email", typeof(string)));
			_result.Columns.Add(new DataColumn("out_order_time", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_status_mdate", typeof(string)));
			_result.Columns.Add(new DataColumn("out_time", typeof(string)));
			_result.Columns.Add(new DataColumn("invoice_send_time", typeof(string)));
			_result.Columns.Add(new DataColumn("to_name", typeof(string)));
			_result.Columns.Add(new DataColumn("to_name_eng", typeof(string)));
			_result.Columns.Add(new DataColumn("to_tel", typeof(string)));
			_result.Columns.Add(new DataColumn("to_htel", typeof(string)));
			_result.Columns.Add(new DataColumn("to_zipcd", typeof(string)));
			_result.Columns.Add(new DataColumn("to_addr1", typeof(string)));
			_result.Columns.Add(new DataColumn("to_addr2", typeof(string)));
			_result.Columns.Add(new DataColumn("to_ctry_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("to_ctry_name_eng", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_cost", typeof(int)));
			_result.Columns.Add(new DataColumn("carr_name", typeof(string)));
			_result.Columns.Add(new DataColumn("carr_no", typeof(string)));
			_result.Columns.Add(new DataColumn("invoice_no", typeof(string)));
			_result.Columns.Add(new DataColumn("bundle_no", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_method", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_msg", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_sale_no", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_sale_name", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_opt_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sale_cnt", typeof(int)));
			_result.Columns.Add(new DataColumn("shop_add_opt_name", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_curr_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("c_sale_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("pay_amt", typeof(int)));
			_result.Columns.Add(new DataColumn("discount_amt", typeof(int)));
			_result.Columns.Add(new DataColumn("sales", typeof(int)));
			_result.Columns.Add(new DataColumn("sales_tax", typeof(int)));
			_result.Columns.Add(new DataColumn("ship_plan_date", typeof(string)));
			_result.Columns.Add(new DataColumn("ship_delay_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("ship_delay_msg", typeof(string)));
			_result.Columns.Add(new DataColumn("wdate", typeof(string)));
			_result.Columns.Add(new DataColumn("pay_time", typeof(string)));
			_result.Columns.Add(new DataColumn("gift_name", typeof(string)));
			_result.Columns.Add(new DataColumn("gprivate_no", typeof(string)));
			_result.Columns.Add(new DataColumn("map_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("set_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("set_no", typeof(string)));
			_result.Columns.Add(new DataColumn("set_pack_unit", typeof(string)));
			_result.Columns.Add(new DataColumn("set_name", typeof(string)));
			_result.Columns.Add(new DataColumn("depot_no", typeof(int)));
			_result.Columns.Add(new DataColumn("out_avail_yn", typeof(string)));
			_result.Columns.Add(new DataColumn("pack_unit", typeof(string)));
			_result.Columns.Add(new DataColumn("prod_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("attri", typeof(string)));
			_result.Columns.Add(new DataColumn("prod_img", typeof(string)));
			_result.Columns.Add(new DataColumn("sale_price", typeof(string)));
			_result.Columns.Add(new DataColumn("depot_name", typeof(string)));
			_result.Columns.Add(new DataColumn("misc1", typeof(string)));
			_result.Columns.Add(new DataColumn("misc2", typeof(string)));
			_result.Columns.Add(new DataColumn("misc3", typeof(string)));
			_result.Columns.Add(new DataColumn("misc4", typeof(string)));
			_result.Columns.Add(new DataColumn("misc5", typeof(string)));
			_result.Columns.Add(new DataColumn("misc6", typeof(string)));
			_result.Columns.Add(new DataColumn("misc7", typeof(string)));
			_result.Columns.Add(new DataColumn("misc8", typeof(string)));
			_result.Columns.Add(new DataColumn("misc9", typeof(string)));
			_result.Columns.Add(new DataColumn("misc10", typeof(string)));
			_result.Columns.Add(new DataColumn("misc11", typeof(string)));
			_result.Columns.Add(new DataColumn("misc12", typeof(string)));
			_result.Columns.Add(new DataColumn("misc13", typeof(string)));
			_result.Columns.Add(new DataColumn("misc14", typeof(string)));
			_result.Columns.Add(new DataColumn("misc15", typeof(string)));
			_result.Columns.Add(new DataColumn("misc16", typeof(string)));
			_result.Columns.Add(new DataColumn("misc17", typeof(string)));
			_result.Columns.Add(new DataColumn("misc18", typeof(string)));
			_result.Columns.Add(new DataColumn("misc19", typeof(string)));
			_result.Columns.Add(new DataColumn("misc20", typeof(string)));
			_result.Columns.Add(new DataColumn("pay_method", typeof(string)));

			// 2. 주문상품:값 세팅
			_result.Columns.Add(new DataColumn("sku_sol_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_uniq", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_ord_opt_seq", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_prod_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_depot_no", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_opt_sale_cnt", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_pack_unit", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_sale_price", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_depot_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_out_avail_yn", typeof(int)));
			_result.Columns.Add(new DataColumn("sku_shop_sale_no", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_shop_sale_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_bundle_no", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_ord_opt_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_sku_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_prod_img", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_prod_name", typeof(string)));
			_result.Columns.Add(new DataColumn("sku_attri", typeof(string)));

			// 3. 옵션추가:값 세팅
			_result.Columns.Add(new DataColumn("opt_prod_no", typeof(int)));
			_result.Columns.Add(new DataColumn("opt_pack_unit", typeof(int)));
			_result.Columns.Add(new DataColumn("opt_cost_price", typeof(int)));
			_result.Columns.Add(new DataColumn("opt_ord_opt_seq", typeof(int)));
			_result.Columns.Add(new DataColumn("opt_opt_sale_cnt", typeof(int)));

			// 4. 메모관련:값 세팅
			_result.Columns.Add(new DataColumn("memo_wdate", typeof(string)));
			_result.Columns.Add(new DataColumn("memo_mdate", typeof(string)));
			_result.Columns.Add(new DataColumn("memo_memo_status", typeof(string)));
			_result.Columns.Add(new DataColumn("memo_name", typeof(string)));
			_result.Columns.Add(new DataColumn("memo_content", typeof(string)));

			// 5. 판매주문 / 주문등록을 위한 페이지 정보 2019-02-19
			_result.Columns.Add(new DataColumn("sale_midx", typeof(string)));
			_result.Columns.Add(new DataColumn("sale_seq", typeof(string)));

			_result.Columns.Add(new DataColumn("ord_midx", typeof(string)));
			_result.Columns.Add(new DataColumn("ord_seq", typeof(string)));

			_result.Columns.Add(new DataColumn("sale_trans", typeof(string)));
			_result.Columns.Add(new DataColumn("order_trans", typeof(string)));

			_result.Columns.Add(new DataColumn("detail_pcode", typeof(string)));
			_result.Columns.Add(new DataColumn("detail_pname", typeof(string)));
			_result.Columns.Add(new DataColumn("detail_pnorm", typeof(string)));
			_result.Columns.Add(new DataColumn("detail_tax_type", typeof(int)));
			_result.Columns.Add(new DataColumn("packqty", typeof(int)));
			_result.Columns.Add(new DataColumn("bowlpackqty", typeof(int)));

			if (GVar.ConfigDB.AddonMarsaYn) {
				_result.Columns.Add(new DataColumn("sale_ss_midx", typeof(string)));
				_result.Columns.Add(new DataColumn("sale_ss_trans", typeof(string)));
			}

			return _result;
		}

		#endregion
		#region - 메서드: GetPlayAutoShopListEmptyTable - 기본관리된 쇼핑몰 조회 DATATABLE -

		/// <summary>
		/// Builds a new empty shop-list schema of six text columns.
		/// </summary>
		public DataTable GetPlayAutoShopListEmptyTable() {
			DataTable _result = new DataTable();
			_result.Columns.Add(new DataColumn("shop_name", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_cd", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_id", typeof(string)));
			_result.Columns.Add(new DataColumn("seller_nick", typeof(string)));
			_result.Columns.Add(new DataColumn("shop_etc", typeof(string)));
			_result.Columns.Add(new DataColumn("usable", typeof(string)));
			return _result;
		}

		#endregion
		#region - 메서드: GetSLErrEmptyTable - 판매, 주문에러 조회 DATATABLE -

		/// <summary>
		/// Builds a new two-column table of master midx and message, for per-order errors.
		/// </summary>
		public DataTable GetSLErrEmptyTable() {
			DataTable _result = new DataTable();
			_result.Columns.Add(new DataColumn("midx", typeof(string)));
			_result.Columns.Add(new DataColumn("msg", typeof(string)));
			return _result;
		}

		#endregion

		#region - 메서드: CheckOrdNoDelivery - 주문번호에 배송비 중복여부체크 -

		/// <summary>
		/// Returns false when a stored order of the chosen kind already carries the same base order
		/// number, and true otherwise. ParseShopOrderNo supplies the base number. _type SALE, in
		/// exactly that case, selects the sale tables; any other value selects the order tables.
		/// </summary>
		public bool CheckOrdNoDelivery(DataRow _datarow, int _pcode_delivery, string _type = "SALE") // 신규 체크 루틴 배송비
		{
			string sQuery = string.Empty;
			string talbe1 = string.Empty;
			string table2 = string.Empty;
			string table3 = string.Empty;
			string OrdNoSite = ParseShopOrderNo(_datarow["shop_name"].ToString(), _datarow["shop_ord_no"].ToString());

			if (_type == "SALE") {
				talbe1 = "playauto20_sale_m";
				table2 = "sale_m";
				table3 = "sale_d";
			}
			else {
				talbe1 = "playauto20_ord_m";
				table2 = "sale_ord_m";
				table3 = "sale_ord_d";
			}

			sQuery = " SELECT d.pname, a.ord_no";
			sQuery += string.Format(" FROM {0} AS a", talbe1);
			sQuery += string.Format(" INNER JOIN {0} AS m ON a.midx=m.midx ", table2);
			sQuery += string.Format(" INNER JOIN {0} AS d ON m.midx=d.midx ", table3);
			sQuery += string.Format(" INNER JOIN playauto20_prod AS b ON b.pcode={0}", _pcode_delivery);
			// The base number, for example 12345 taken from 12345_2, is compared exactly with
			// ord_no.
			sQuery += string.Format(" WHERE a.ord_no='{0}'", SqlText(OrdNoSite));
			sQuery += " GROUP BY d.pname, a.ord_no";

			DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);
			if (dt.Rows.Count > 0) return false;
			return true;
		}
		/// <summary>
		/// Cuts an order number at its first space, or at its first underscore when there is no
		/// space. Examples: 12345 2 gives 12345, 12345_2 gives 12345, A_B C gives A_B because the
		/// space is checked first, and _9 gives an empty string.
		/// </summary>
		public string ParseShopOrderNo(string _shopname, string _ordno) {
			string _shopOrderNo = string.Empty;

			int lastIndex = _ordno.IndexOf(' ');
			if (lastIndex != -1) {
				_shopOrderNo = _ordno.Substring(0, lastIndex);
			}
			else {
				lastIndex = _ordno.IndexOf('_');
				if (lastIndex != -1) {
					_shopOrderNo = _ordno.Substring(0, lastIndex);
				}
				else {
					_shopOrderNo = _ordno;
				}
			}
			return _shopOrderNo;
		}
		#endregion

		#region - 메서드: GetComboBoxEditString - 플레이오토 2.0 키 -
		/// <summary>
		/// Joins the selected rows of a multi-select combo into lines of first|second, taking the
		/// ValueMember text split at commas. Example: 10,1 gives 10|1 followed by a newline, and
		/// 10,1,5 also gives 10|1, because later parts are dropped. Values without a comma, or
		/// starting with a comma, are skipped, because IndexOf must be above 0. Each selected item
		/// must be a DataRowView.
		/// </summary>
		public string GetComboBoxEditString(ComboBoxEdit _cmb) {
			string curVal = string.Empty;

			foreach (var item in _cmb.SelectedItems) {
				DataRow dr = ((DataRowView)item).Row;
				if (dr[_cmb.ValueMember].ToString().IndexOf(',') > 0) {
					curVal += dr[_cmb.ValueMember].ToString().Split(',')[0];
					curVal += "|";
					curVal += dr[_cmb.ValueMember].ToString().Split(',')[1];
					curVal += "\n";
				}
			}

			return curVal;
		}


		#endregion
	}
}
