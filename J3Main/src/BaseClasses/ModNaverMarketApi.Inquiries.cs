/*
 * Reads Smart Store order, product-inquiry, customer-inquiry and product data from the commerce
 * API, and posts answers to inquiries. No call goes to the API directly: each target URL and the
 * shared access token are passed as query values to a relay script under MJ_URL. Each public
 * search method first calls RequestOAuth when _bOauthYn is set. It then calls a private _Det
 * method that returns the raw JSON text, or "" on failure, and a _Passing method that maps that
 * JSON onto a copy of a fixed empty table. Search results from later pages are appended to the
 * first page's rows with ImportRow.
 */
#pragma warning disable 1634, 1691
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;

using MjLib.DB;

using MjLib;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;


namespace J3Main.BaseClasses {
	public partial class ModNaverMarketApi {

		#region 택배사, 상품번호로 묶음번호 조회(상품주문 번호 조회)
		/// <summary>
		/// Fetches the product order ids for one order id and returns the raw JSON body. It returns
		/// "" when the request throws or the status is not 200; the error is shown only when
		/// _bMsgYn is true.
		/// </summary>
		string NaverProdOrderSearch(Database _db, string _sOrdId, bool _bMsgYn = false) {
			string sResData = "";
			try {
				// Sets the process-wide protocol mask before every request; each request method in
				// this class repeats the same assignment.
				ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x30 | 0xC0 | 0x300 | 0xC00 | 0x3000);

				string sOrderNoUrl = "https://api.commerce.naver.com/external/v1/pay-order/seller/orders/" + _sOrdId + "/product-order-ids";

				// The whole target URL is escaped because it is sent as a single query value to
				// the relay script, with the token alongside as openapikey.
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MJ_URL + "GetSelectInfo.php" +
													 string.Format("?url={0}&openapikey={1}", Uri.EscapeDataString(sOrderNoUrl), NaverMarketOauthInfo.access_token));
				request.Method = "GET";
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					using (var reader = new StreamReader(response.GetResponseStream())) {
						// GetResponse throws a WebException for error statuses, so this else
						// branch is reached only for a success code other than 200.
						if (response.StatusCode == HttpStatusCode.OK) {
							sResData = reader.ReadToEnd();
						}
						else {
							MsgBox.ShowExclamation(response.StatusCode.ToString() + " : 오류로 인증되지 않았습니다.", "스마트스토어[인증]");
							return sResData;
						}
					}
				}
				return sResData;
			}
			catch (Exception ex) {
				if (_bMsgYn) MessageBox.Show(ex.Message); 
			}
			return sResData;
		}

		/// <summary>
		/// Returns the strings in the response's "data" array. It returns null when authentication
		/// fails, the body is empty, "data" is absent, or parsing throws.
		/// </summary>
		public string[] NaverGetProdOrderId(Database _db, string _sOrder, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1) {
			string sResData = string.Empty;
			string[] arrJson = null;

			try {
				// RequestOAuth is called here with message display off, whatever _bMsgYn says.
				if (_bOauthYn) {
					// 인증
					if (!RequestOAuth(_db, _iSiteKey, false)) return null;
				}
				sResData = NaverProdOrderSearch(_db, _sOrder, _bMsgYn);

				if (sResData != "") {
					JObject jsonSchema = JObject.Parse(sResData);
					// A missing "data" token leaves arrJson null instead of throwing, so callers
					// must check for null rather than for an empty array.
					if (jsonSchema.SelectToken("data") != null) {
						arrJson = jsonSchema.SelectToken("data").ToObject<string[]>();
					}
				}
			}
			catch (Exception ex) {
				// When _bMsgYn is false an exception is swallowed and arrJson, still null, is
				// returned.
				if (_bMsgYn) {
					MessageBox.Show(ex.Message);
					return null;
				}
			}

			return arrJson;
		}
		#endregion



		#region 상세 보기 상품문의
		// 상품 문의 조회 : 시작일자 종료일자
		public DataTable NaverProductInquirySearch(Database _db, string _sStartDate, string _sEndDate, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1) {
			// Collects every product inquiry between two dates given as yyyy-MM-dd, fetching pages
			// of 100 until totalPages is reached. It returns null when there are no results or on
			// failure with _bMsgYn set.
			DataTable dtReturn = null;
			DataTable dtTable = null;
			string sResData = string.Empty;
			string sResData_ = string.Empty;

			double dblTotalElements = 0;
			double dblTotalPages = 0;
			string sStime = string.Empty;
			string sEtime = string.Empty;

			int iPage = 1;
			int iSize = 100;

			
            // Times are added so the range covers both whole days: the start runs from 00:00:00
            // and the end runs to 23:59:59, so the final day is included.
            sStime = _sStartDate + " 00:00:00";
			sEtime = _sEndDate + " 23:59:59";

			DateTime dtStime = DateTime.ParseExact(sStime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			DateTime dtEtime = DateTime.ParseExact(sEtime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            // The "zzz" specifier writes the machine's local UTC offset.
            // NaverProductInquirySearch_Det parses this exact pattern back, so the two formats
            // must stay in step.
            sStime = dtStime.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
			sEtime = dtEtime.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");

			try {
				if (_bOauthYn) {
					// 인증
					if (!RequestOAuth(_db, _iSiteKey, false)) return dtReturn;
				}

				sResData = "";
				// Page 1 is fetched first on its own because its totalElements and totalPages
				// decide whether any further pages are requested.
				sResData = NaverProductInquirySearch_Det(_db, sStime, sEtime, iPage, iSize, false, false, _bMsgYn);
				if (sResData != "") {
					// 전체 갯수 
					JObject oBempJson = JObject.Parse(sResData);
					if (oBempJson.SelectToken("totalElements") != null) dblTotalElements = (double)oBempJson.SelectToken("totalElements");
					if (oBempJson.SelectToken("totalPages") != null) dblTotalPages = (double)oBempJson.SelectToken("totalPages");
					// Zero results give null rather than an empty table. Any "message" text in the
					// response is shown regardless of _bMsgYn.
					if (dblTotalElements == 0) {
						if (oBempJson.SelectToken("message") != null) {
							MessageBox.Show(oBempJson.SelectToken("message").ToString());
						}
						return null;
					}

					// A copy is used so that rows imported here never alter the shared empty
					// schema table.
					dtReturn = NaverMarketProductInquirySearchEmptyTable().Copy();

					dtTable = null;
					NaverProductInquirySearch_Passing(sResData, out dtTable);
					if (dtTable != null && dtTable.Rows.Count > 0) {
						foreach(DataRow drow in dtTable.Rows) {
							dtReturn.ImportRow(drow);
						}
					}

					// 총 페이지가 1보다 크면 추가로 조회 한다.
					if (dblTotalPages > 1) {
						// totalPages is a double, and the loop runs for every whole page up to it.
						// For example, totalPages 3 fetches pages 2 and 3; a page that returns ""
						// is skipped without stopping the loop.
						for (int i = 2; i<= dblTotalPages; i++) {
							sResData_ = "";
							dtTable = null;
							sResData_ = NaverProductInquirySearch_Det(_db, sStime, sEtime, i, iSize, false, false, _bMsgYn);
							if (sResData_ != "") {
								NaverProductInquirySearch_Passing(sResData_, out dtTable);
								if (dtTable != null && dtTable.Rows.Count > 0) {
									foreach (DataRow drow in dtTable.Rows) {
										dtReturn.ImportRow(drow);
									}
								}
							}
						}


					}
				}
			}
			catch (Exception ex) {
				// Without _bMsgYn the exception is swallowed, and whatever rows were already
				// imported are returned as a partial result.
				if (_bMsgYn) {
					MessageBox.Show(ex.Message);
					return null;
				}
			}
			return dtReturn;
		}
		// 상품 문의 조회 : 시작일자 종료일자
		string NaverProductInquirySearch_Det(Database _db, string _sStime, string _sEtime, int _iPage = 1, int _iSize = 100, bool _bAnswered = false, bool _bAnsweredCheckYn = false, bool _bMsgYn = false) {
			// Builds the product Q&A query for one page and returns the raw JSON body, or "" on
			// failure. _bAnswered and _bAnsweredCheckYn do not affect this request.
			string sResData = "";
			try {
				string sStimeUrl = string.Empty;
				string sEtimeUrl = string.Empty;

				ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x30 | 0xC0 | 0x300 | 0xC00 | 0x3000);
				// Both inputs must be in the fff/zzz form produced by NaverProductInquirySearch;
				// any other text makes ParseExact throw, and the method then returns "".
				DateTime dtStime = DateTime.ParseExact(_sStime, "yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
				DateTime dtEtime = DateTime.ParseExact(_sEtime, "yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
				// The offset is written as fixed text rather than taken from the time zone. The
				// plus sign is pre-encoded as %2B because a raw '+' in a query string is read as a
				// space.
				sStimeUrl = dtStime.ToString("yyyy-MM-ddTHH:mm:ss.fff+09:00").Replace("+", "%2B");
				sEtimeUrl = dtEtime.ToString("yyyy-MM-ddTHH:mm:ss.fff+09:00").Replace("+", "%2B");

				string sOrderNoUrl = "https://api.commerce.naver.com/external/v1/contents/qnas";

                // The target URL, dates, page and size all go to the relay script as query values,
                // along with the token.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MJ_URL + "GetSpecialSelectInfo.php" +
													 string.Format("?url={0}&fromDate={1}&toDate={2}&page={3}&size={4}&openapikey={5}", sOrderNoUrl, sStimeUrl, sEtimeUrl, _iPage, _iSize, NaverMarketOauthInfo.access_token));
				request.Method = "GET";
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					using (var reader = new StreamReader(response.GetResponseStream())) {
						if (response.StatusCode == HttpStatusCode.OK) {
							sResData = reader.ReadToEnd();
						}
						else {
							// Reached only for a non-200 success code; the empty sResData is
							// returned.
							MsgBox.ShowExclamation(response.StatusCode.ToString() + " : 오류로 인증되지 않았습니다.", "스마트스토어[인증]");
							return sResData;
						}
					}
				}
				return sResData;
			}
			catch (Exception ex) {
				if (_bMsgYn) MessageBox.Show(ex.Message);
			}
			return sResData;
		}

		// 상품 문의 조회 : 시작일자 종료일자
		void NaverProductInquirySearch_Passing(string _sJson, out DataTable _dtTable) {
			// The out value is assigned first so it has a value even if the work below throws.
			_dtTable = null;
			try {
				// 검색된 결과 없어도 테이블 만들도록 함
				_dtTable = NaverMarketProductInquirySearchEmptyTable().Copy();

				// Product Q&A results are read from the "contents" array; the customer-inquiry
				// parser reads "content" instead.
				JObject oBempJson = JObject.Parse(_sJson);
				if (oBempJson.SelectToken("contents") != null) {
					JToken[] arrDatas = oBempJson.SelectToken("contents").ToArray();
					foreach (JToken jDatas in arrDatas) {
						DataRow drow = _dtTable.NewRow();
						// JObject.Parse turns ISO date text into date tokens, and casting such a
						// token to string gives the invariant "MM/dd/yyyy HH:mm:ss" form, which is
						// why this pattern is used.
						if (jDatas["createDate"] != null) drow["createDate"] = DateTime.ParseExact((string)jDatas["createDate"], "MM/dd/yyyy HH:mm:ss", null);
						if (jDatas["question"] != null) drow["question"] = (string)jDatas["question"];
                        if (jDatas["answer"] != null) drow["answer"] = (string)jDatas["answer"];
						if (jDatas["answered"] != null) drow["answered"] = (bool)jDatas["answered"];
						if (jDatas["productId"] != null) drow["productId"] = (double)jDatas["productId"];
						if (jDatas["productName"] != null) drow["productName"] = (string)jDatas["productName"];
						if (jDatas["maskedWriterId"] != null) drow["maskedWriterId"] = (string)jDatas["maskedWriterId"];
						if (jDatas["questionId"] != null) drow["questionId"] = (double)jDatas["questionId"];

						// Fields missing from the JSON leave their columns at the column default,
						// because each assignment is guarded by a null check.
						_dtTable.Rows.Add(drow);
                    }
				}
			}
			catch {
				// Exceptions go to the calling search method, whose catch decides whether to show
				// them.
				throw;
			}
		}
		#endregion

		#region 고객문의
		// 고객 문의 조회 : 시작일자 종료일자
		public DataTable NaverCustomerInquirySearch(Database _db, string _sStartDate, string _sEndDate, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1) {
			// Collects customer inquiries between two dates. The dates are passed through
			// unchanged, so callers must already supply the format the API expects, as shown in
			// the example above NaverCustomerInquirySearch_Det.
			DataTable dtReturn = null;
			DataTable dtTable = null;
			string sResData = string.Empty;
			string sResData_ = string.Empty;

			double dblTotalElements = 0;
			double dblTotalPages = 0;
			string sStime = string.Empty;
			string sEtime = string.Empty;

			// Zero page and size mean these parameters are left out of the first request, so the
			// API's defaults apply. Later pages send page i but still no size.
			int iPage = 0;
			int iSize = 0;

			sStime = _sStartDate;
			sEtime = _sEndDate;

			try {
				if (_bOauthYn) {
					// 인증
					if (!RequestOAuth(_db, _iSiteKey, false)) return dtReturn;
				}

				sResData = "";
				// Paging, the zero-result rule and the importing of rows work as in
				// NaverProductInquirySearch.
				sResData = NaverCustomerInquirySearch_Det(_db, sStime, sEtime, iPage, iSize, false, false, _bMsgYn);
				if (sResData != "") {
					// 전체 갯수 
					JObject oBempJson = JObject.Parse(sResData);
					if (oBempJson.SelectToken("totalElements") != null) dblTotalElements = (double)oBempJson.SelectToken("totalElements");
					if (oBempJson.SelectToken("totalPages") != null) dblTotalPages = (double)oBempJson.SelectToken("totalPages");
					if (dblTotalElements == 0) {
						if (oBempJson.SelectToken("message") != null) {
							MessageBox.Show(oBempJson.SelectToken("message").ToString());
						}
						return null;
					}

					dtReturn = NaverMarketCustomerInquirySearchEmptyTable().Copy();

					dtTable = null;
					NaverCustomerInquirySearch_Passing(sResData, out dtTable);
					if (dtTable != null && dtTable.Rows.Count > 0) {
						foreach (DataRow drow in dtTable.Rows) {
							dtReturn.ImportRow(drow);
						}
					}

					// 총 페이지가 1보다 크면 추가로 조회 한다.
					if (dblTotalPages > 1) {
						// For example, totalPages 4 requests pages 2, 3 and 4 after the first
						// call.
						for (int i = 2; i <= dblTotalPages; i++) {
							sResData_ = "";
							dtTable = null;
							sResData_ = NaverCustomerInquirySearch_Det(_db, sStime, sEtime, i, iSize, false, false, _bMsgYn);
							if (sResData_ != "") {
								NaverCustomerInquirySearch_Passing(sResData_, out dtTable);
								if (dtTable != null && dtTable.Rows.Count > 0) {
									foreach (DataRow drow in dtTable.Rows) {
										dtReturn.ImportRow(drow);
									}
								}
							}
						}
					}
				}
			}
            catch (JsonReaderException ex)
            {
                // Invalid JSON is always reported, together with the raw first-page text, whatever
                // _bMsgYn says. Afterwards dtReturn, possibly null or partial, is returned.
                MessageBox.Show($"{ex.Message}\n잘못된 JSON 문자열:\n{sResData}");
            }
            catch (Exception ex)  
			{
				// Other exceptions are shown only when _bMsgYn is true; otherwise they are
				// swallowed and the rows gathered so far are returned.
				if (_bMsgYn) {
					MessageBox.Show(ex.Message);
					return null;
				}
			}
			return dtReturn;
		}
		// 고객 문의 조회 : 시작일자 종료일자
		// 예시:2024-02-01T00:00:00.0+09:00
		string NaverCustomerInquirySearch_Det(Database _db, string _sStime, string _sEtime, int _iPage = 0, int _iSize = 0, bool _bAnswered = false, bool _bAnsweredCheckYn = false, bool _bMsgYn = false) {
			// Returns the raw JSON for one customer-inquiry query, or "" on failure or on a
			// non-200 status.
			string sResData = "";
			try {
				string sApiParamUrl = string.Empty;

				ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x30 | 0xC0 | 0x300 | 0xC00 | 0x3000);

                // 파라미터 url 인코딩 옵셔널  startSearchDate, endSearchDate
                sApiParamUrl = "?startSearchDate=" + _sStime;
                sApiParamUrl += "&endSearchDate=" + _sEtime;
                // Page, size and the answered filter are added only when set. For example, page 0
                // and size 0 give a query with just the two dates.
                if (_iPage != 0) sApiParamUrl += "&page=" + _iPage.ToString();
                if (_iSize != 0) sApiParamUrl += "&size=" + _iSize.ToString();
                // bool.ToString yields "True" or "False" with a capital letter.
                if (_bAnsweredCheckYn) sApiParamUrl += "&answered=" + _bAnswered.ToString();

                string sOrderNoUrl = "https://api.commerce.naver.com/external/v1/pay-user/inquiries";
				sOrderNoUrl += sApiParamUrl;


                // Here the target URL, including its own query string, is escaped as a whole so
                // that its '&' and '+' survive inside the relay's url parameter.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MJ_URL + "GetSelectInfo.php" +
													 string.Format("?url={0}&openapikey={1}", Uri.EscapeDataString(sOrderNoUrl), NaverMarketOauthInfo.access_token));
                request.Method = "GET";
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					using (var reader = new StreamReader(response.GetResponseStream())) {
						if (response.StatusCode == HttpStatusCode.OK) {
							sResData = reader.ReadToEnd();
						}
						else {
							MsgBox.ShowExclamation(response.StatusCode.ToString() + " : 오류로 인증되지 않았습니다.", "스마트스토어[인증]");
							return sResData;
						}
					}
				}
				return sResData;
			}
			catch (Exception ex) {
				if (_bMsgYn) MessageBox.Show(ex.Message);
			}
			return sResData;
		}

		// 고객 문의 조회 : 시작일자 종료일자
		void NaverCustomerInquirySearch_Passing(string _sJson, out DataTable _dtTable) {
			// The out value is assigned first, as in the product parser.
			_dtTable = null;
			try {
				// 검색된 결과 없어도 테이블 만들도록 함
				_dtTable = NaverMarketCustomerInquirySearchEmptyTable().Copy();

				JObject oBempJson = JObject.Parse(_sJson);
				if (oBempJson.SelectToken("content") != null) {
					JToken[] arrDatas = oBempJson.SelectToken("content").ToArray();
					foreach (JToken jDatas in arrDatas) {
						DataRow drow = _dtTable.NewRow();
						if (jDatas["inquiryNo"] != null) drow["inquiryNo"] = (double)jDatas["inquiryNo"];
						if (jDatas["category"] != null) drow["category"] = (string)jDatas["category"];
						if (jDatas["title"] != null) drow["title"] = (string)jDatas["title"];
						if (jDatas["inquiryContent"] != null) drow["inquiryContent"] = (string)jDatas["inquiryContent"];
						// This uses the same invariant date-text pattern as createDate in the
						// product parser.
						if (jDatas["inquiryRegistrationDateTime"] != null) drow["inquiryRegistrationDateTime"] = DateTime.ParseExact((string)jDatas["inquiryRegistrationDateTime"], "MM/dd/yyyy HH:mm:ss", null);
						if (jDatas["answerContentId"] != null) drow["answerContentId"] = (string)jDatas["answerContentId"];
						if (jDatas["answerContent"] != null) drow["answerContent"] = (string)jDatas["answerContent"];
						if (jDatas["answerTemplateNo"] != null) drow["answerTemplateNo"] = (string)jDatas["answerTemplateNo"];
						if (jDatas["answerRegistrationDateTime"] != null) {
							// An empty answer date, which is common for unanswered inquiries, is
							// stored as DBNull instead of being passed to ParseExact, which would
							// throw.
							if ((string)jDatas["answerRegistrationDateTime"] != "" && jDatas["answerRegistrationDateTime"].ToString() != "")
							{
								drow["answerRegistrationDateTime"] = DateTime.ParseExact((string)jDatas["answerRegistrationDateTime"], "MM/dd/yyyy HH:mm:ss", null);
							}
							else
							{
								drow["answerRegistrationDateTime"] = DBNull.Value;
							}
							
						}
						if (jDatas["answered"] != null) drow["answered"] = (bool)jDatas["answered"];

						if (jDatas["orderId"] != null) drow["orderId"] = (string)jDatas["orderId"];
						if (jDatas["productNo"] != null) drow["productNo"] = (string)jDatas["productNo"];
						// The value is cast to string, so the token is expected to be a JSON
						// scalar rather than an array.
						if (jDatas["productOrderIdList"] != null) drow["productOrderIdList"] = (string)jDatas["productOrderIdList"];
						if (jDatas["productName"] != null) drow["productName"] = (string)jDatas["productName"];
						if (jDatas["productOrderOption"] != null) drow["productOrderOption"] = (string)jDatas["productOrderOption"];
						if (jDatas["customerId"] != null) drow["customerId"] = (string)jDatas["customerId"];
						if (jDatas["customerName"] != null) drow["customerName"] = (string)jDatas["customerName"];

						_dtTable.Rows.Add(drow);
					}
				}
			}
			catch {
				// The exception is rethrown to the caller, as in the product parser.
				throw;
			}
		}

		// 고객문의 답변
		public bool NaverCustomerInquiry_Answer0(Database _db, string _sQuestionId, string _sCommentContent, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1) {
			// Answers one product Q&A by question id with a PUT through the relay; it returns true
			// only for a 200 response.
			bool bReturn = false;
			try {
				if (_bOauthYn) {
					// 인증
					if (!RequestOAuth(_db, _iSiteKey, false)) return bReturn;
				}

				string sOrderNoUrl = "https://api.commerce.naver.com/external/v1/contents/qnas/" + _sQuestionId;


				// The request body is a JSON object with a single commentContent field.
				string jsonData = JsonConvert.SerializeObject(new { commentContent = _sCommentContent });

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MJ_URL + "PutNaver-api.php" +
				string.Format("?url={0}&openapikey={1}", sOrderNoUrl, NaverMarketOauthInfo.access_token));
				request.Method = "PUT";
				// The body is written and the stream closed before GetResponse, which sends the
				// request.
				StreamWriter sw = new StreamWriter(request.GetRequestStream());
				sw.Write(jsonData);
				sw.Close();

				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					using (var reader = new StreamReader(response.GetResponseStream())) {
						// Any other status that does not throw leaves bReturn false.
						if (response.StatusCode == HttpStatusCode.OK) {
							bReturn = true;
						}
					}
				}
			}
			catch (Exception ex) {
				// This catch handles every exception, including failures of RequestOAuth and of
				// writing the body.
				if (_bMsgYn) MessageBox.Show(ex.Message);
				bReturn = false;
			}
			return bReturn;
		}

		// 고객문의 답변
		public bool NaverCustomerInquiry_Answer1(Database _db, string _sinquiryNo, string _sAnswerComment, out string _sResData, string _sAnswerContentId = "", bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1) {
			// Sends a customer-inquiry answer and returns the response text for a new answer in
			// _sResData.
			bool bReturn = false;
			_sResData = "";
            try {
                if (_bOauthYn)
                {
                    // 인증
                    if (!RequestOAuth(_db, _iSiteKey, false)) return bReturn;
                }
                string sOrderNoUrl = string.Empty;
                // An empty _sAnswerContentId means a new answer posted to .../answer; otherwise
                // the existing answer .../answer/{id} is updated.
                if (_sAnswerContentId == "")
                {
                    sOrderNoUrl = "https://api.commerce.naver.com/external/v1/pay-merchant/inquiries/" + _sinquiryNo + "/answer";
                }
                else
                {
                    sOrderNoUrl = "https://api.commerce.naver.com/external/v1/pay-merchant/inquiries/" + _sinquiryNo + "/answer/" + _sAnswerContentId;
                }

                // The request body is a JSON object with a single answerContent field.
                string jsonData = JsonConvert.SerializeObject(new { answerContent = _sAnswerComment });

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MJ_URL + "PutNaver-api.php" +
                string.Format("?url={0}&openapikey={1}", sOrderNoUrl, NaverMarketOauthInfo.access_token));
                // The same choice as the URL: POST creates an answer and PUT edits the given one.
                if (_sAnswerContentId == "")
                {
                    request.Method = "POST";
                }
                else
                {
                    request.Method = "PUT";
                }
                StreamWriter sw = new StreamWriter(request.GetRequestStream());
                sw.Write(jsonData);
                sw.Close();

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        // For a POST, success requires status 200 and the body is returned. For a
                        // PUT, any response that GetResponse returns without throwing counts as
                        // success, and the body is not read.
                        if (_sAnswerContentId == "")
                        {
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                _sResData = reader.ReadToEnd();
                                bReturn = true;
                            }
                        }
                        else
                        {
                            bReturn = true;
                        }
                    }
                }
			}
			catch (WebException ex) {
				// Only WebException is caught here, so any other exception propagates to the
				// caller.
				if (_bMsgYn)
					MessageBox.Show(ex.Message);
				bReturn = false;
			}
			return bReturn;
		}
        #endregion


        #region 상세 상품조회
        /// <summary>
        /// Fetches one channel product by code and returns the table built from it in two stages.
        /// It returns null when the code is empty, the request fails, or either stage yields no
        /// rows.
        /// </summary>
        public DataTable NaverProdOneSearch(Database _db, string _sPCode, int _iProdType, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1) {
			DataTable dtReturn = null;
			DataTable dtTable = null;
			DataTable dtTable_ = null;
			string sResData = string.Empty;

			try {
				// Unlike the other methods, this one passes _bMsgYn through to RequestOAuth.
				if (_bOauthYn) {
					// 인증
					if (!RequestOAuth(_db, _iSiteKey, _bMsgYn)) return dtReturn;
				}

				sResData = "";
				// NaverProdOneSearch_Det returns null for an empty code, which is why this check
				// uses IsNullOrEmpty.
				sResData = NaverProdOneSearch_Det(_db, _sPCode, _iProdType, _bMsgYn, _bOauthYn); 
				if (!string.IsNullOrEmpty(sResData)) {
					// The parsed result is discarded; the call only makes invalid JSON throw here,
					// before either table is built.
					JObject.Parse(sResData);


					// The first stage builds dtTable from the JSON and the code. The second stage
					// reads the same JSON again together with dtTable.
					NaverOneProdSearch_Passing(sResData, _sPCode, out dtTable);
					if (dtTable != null && dtTable.Rows.Count > 0) {
						
						dtTable_ = null;
						NaverOneProdDetSearch_Passing(sResData, dtTable, out dtTable_);
						if (dtTable_ != null && dtTable_.Rows.Count > 0) {
							// dtReturn is set only when the second stage produced rows; otherwise
							// null is returned.
							dtReturn = dtTable_;
						}
					}
				}
			}
			catch (Exception ex) {
				if (_bMsgYn) {
					MessageBox.Show(ex.Message);
					return null;
				}
			}
			return dtReturn;
		}

		/// <summary>
		/// Requests one channel product through the relay and returns its raw JSON, or "" on a
		/// request failure. The error is shown only when _bMsgYn is true.
		/// </summary>
		string NaverProdOneSearch_Det(Database _db, string _sPCode, int _iProdType, bool _bMsgYn = false, bool _bOauthYn = false) {
			string sResData = "";
			try {
				ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x30 | 0xC0 | 0x300 | 0xC00 | 0x3000);
				string sOrderNoUrl = string.Empty;

				sOrderNoUrl = "https://api.commerce.naver.com/external/v2/products/channel-products/";
				// An empty code ends the call before any request is made and returns null, not "".
				if (string.IsNullOrEmpty(_sPCode)) return null;
				sOrderNoUrl += _sPCode;

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(MJ_URL + "GetSelectInfo.php" +
													 string.Format("?url={0}&openapikey={1}", Uri.EscapeDataString(sOrderNoUrl), NaverMarketOauthInfo.access_token));
				request.Method = "GET";
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					using (var reader = new StreamReader(response.GetResponseStream())) {
						if (response.StatusCode == HttpStatusCode.OK) {
							sResData = reader.ReadToEnd();
						}
						else {
							// Reached only for a non-200 success code; an empty string is
							// returned.
							MsgBox.ShowExclamation(response.StatusCode.ToString() + " : 오류로 인증되지 않았습니다.", "스마트스토어[인증]]");
							return sResData;
						}
					}
				}
				return sResData;
			}
			catch (Exception ex) {
				if (_bMsgYn) MessageBox.Show(ex.Message);
			}
			return sResData;
		}


#endregion

	}
}
#pragma warning disable 1634, 1691
