/*
 * Wraps a store commerce API for one site key. It loads client credentials and a cached access
 * token from the om_sitekey table, asks a relay server at MJ_URL for a new token when the cached
 * one is empty or expired, and then sends product and order queries through that relay.
 * NaverMarketOauthInfo is the shared state: RequestOAuth, or its two steps in that order, must
 * succeed before any search, because every request reads client_id, client_secret or access_token
 * from it. Product search fetches 50 items per page and merges every page into one DataTable.
 * Order search follows moreSequence cursors, then fetches details for the collected product order
 * ids, and JSON replies are flattened into copies of empty template tables.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 네이버 마켓 API
    /// </summary>
    public partial class ModNaverMarketApi
    {
        /// <summary>
        /// Credentials and token for the current site key. It is replaced as a whole by
        /// NaverOAuthInfo on each load and by RequestRefreshToken on each refresh. It stays null
        /// until NaverOAuthInfo has succeeded once, so IsValidateAccessToken and the search methods
        /// need a successful load first.
        /// </summary>
        public NaverMarketInfo NaverMarketOauthInfo { get; private set; }

        #region [ 싱글톤 ]
        /// <summary>
        /// Single shared instance, read from the instance holder's Value. The constructor is
        /// private, so callers reach the class only through this property.
        /// </summary>
        public static ModNaverMarketApi Instance
        {
            get { return instance.Value; }
        }
        private ModNaverMarketApi()
        {
            // Base path for every relay call. Each request appends a script name to it, for
            // example MJ_URL + "PostToken.php" for the token or "PostSelectInfo.php" for searches.
            MJ_URL = "https://" + GVar.OPENMARKET_VELMETOR_URL + "/image/OpenMarket/Naver/";
        }
        #endregion [ 싱글톤 ]

        /// <summary>
        /// 네이버마켓 OAuth 인증
        /// </summary>
        /// <returns></returns>
        public bool RequestOAuth(Database _db, int _iSiteKey, bool _bMsgYn = false)
        {
            // Credentials are loaded first because the token check reads NaverMarketOauthInfo. A
            // failed query or a missing site-key row stops here with false, and no refresh is
            // attempted.
            if (!NaverOAuthInfo(_db, _iSiteKey))
            {
                return false;
            }
            else
            {
                // Returns the check's own result: true for a still-valid cached token or a
                // successful refresh, false otherwise.
                if (IsValidateAccessToken(_db, _iSiteKey, _bMsgYn))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 스마트스토어 인증정보 가져오기
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iSiteKey"></param>
        /// <returns></returns>
        private bool NaverOAuthInfo(Database _db, int _iSiteKey)
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            // Selects the single credential row whose code equals the site key. The int is
            // concatenated as a number, so a site key of 7 gives "WHERE a.code = 7".
            sQuery = "SELECT a.code, a.key1, a.key2, a.accesstoken, a.expires_at FROM om_sitekey AS a";
            sQuery += " WHERE";
            sQuery += " a.code = " + _iSiteKey;
            dt = _db.GetDataTable(sQuery, true, false);
            // A null table and an empty result both mean no credentials. In either case
            // NaverMarketOauthInfo keeps whatever value it had before.
            if (dt == null)
                return false;
            if (dt.Rows.Count == 0)
                return false;

            // A fresh object discards any earlier token state. key1 becomes client_id, key2
            // becomes client_secret, and the stored token is copied as text.
            NaverMarketOauthInfo = new NaverMarketInfo();
            NaverMarketOauthInfo.client_id = dt.Rows[0]["key1"].ToString();
            NaverMarketOauthInfo.client_secret = dt.Rows[0]["key2"].ToString();
            NaverMarketOauthInfo.access_token = dt.Rows[0]["accesstoken"].ToString();
            // A NULL expires_at is left unset on the new object, so the DateTime.Now < expires_at
            // test in IsValidateAccessToken fails and a refresh is forced.
            if (dt.Rows[0]["expires_at"] != DBNull.Value)
                NaverMarketOauthInfo.expires_at = (DateTime)dt.Rows[0]["expires_at"];

            return true;
        }

        /// <summary>
        /// 오픈API Commerce API 인증 토큰 발급 및 전자서명(client_secret.sign)
        /// </summary>
        /// <returns></returns>
        public bool IsValidateAccessToken(Database _db, int _iSiteKey, bool _bMsgYn = false)
        {
            // Reuses the cached token only if it is non-empty and the current time is before
            // expires_at. expires_at was stored 60 seconds short of the real lifetime, so a token
            // in its last minute is refreshed early.
            if (NaverMarketOauthInfo.access_token != "" && DateTime.Now < NaverMarketOauthInfo.expires_at)
            {
                return true;
            }
            else
            {
                return RequestRefreshToken(_db, _iSiteKey, _bMsgYn);
            }
        }

        /// <summary>
        /// 토큰 갱신 하기
        /// </summary>
        /// <returns></returns>
        public bool RequestRefreshToken(Database _db, int _iSiteKey, bool _bMsgYn = false)
        {
            // This is a process-wide ServicePointManager setting, so it also applies to every
            // later WebRequest in the application, not only this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 
                                                    | SecurityProtocolType.Tls
                                                    | SecurityProtocolType.Tls11
                                                    | SecurityProtocolType.Tls12
                                                    | SecurityProtocolType.Tls13;

            //POST 방식으로 RALNETIA 서버에 Token 정보 요청 (<== 전자서명 인증값은 서버 내에서 만듦)
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(MJ_URL + "PostToken.php" 
                                                                    + string.Format("?client_id={0}&client_secret={1}",
                                                                        NaverMarketOauthInfo.client_id,
                                                                        NaverMarketOauthInfo.client_secret));
            // The client id and secret travel only in the query string, so no request body is
            // written before GetResponse.
            req.Method = "POST";

            String responseData = String.Empty;
            try
            {
                // Statuses that GetResponse turns into a WebException end up in the catch below.
                // The StatusCode check handles responses it returns normally.
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        if (resp.StatusCode == HttpStatusCode.OK)
                        {
                            // Any reply containing the text "BadRequest" anywhere counts as a
                            // failure, even when the status is 200.
                            responseData = sr.ReadToEnd();
                            //정제된 인증 정보만 수신
                            if (responseData.Contains("BadRequest"))
                            {
                                if (_bMsgYn)
                                    MsgBox.ShowExclamation("BadRequest : 오류로 인증되지 않았습니다."
                                                                                              , "스마트스토어[인증]");
                                return false;
                            }   
                        }
                        else
                        {
                            if (_bMsgYn)
                                MsgBox.ShowExclamation(resp.StatusCode.ToString() + " : 오류로 인증되지 않았습니다."
                                                                              , "스마트스토어[인증]");
                            return false;
                        }                       
                    }
                }
            }
            catch(Exception ex)
            {
                //접속실패, 일시적 장애, 응답지연 등의 이유로 Exception Catch되는 경우에는 오류 Message 출력 후 return;
                if (_bMsgYn)
                    MsgBox.ShowExclamation(ex.Message + " -  인증이 실패하였습니다."
                                                                               , "스마트스토어[인증]");
                return false;
            }

            // Parsing happens after the try block, so a reply that is not a JSON object throws to
            // the caller instead of returning false.
            JObject jResult = JObject.Parse(responseData);
            // Replaces the whole NaverMarketOauthInfo with the fields of the relay reply,
            // including the new access_token and expires_in used by UpdateNaverOauthToken.
            NaverMarketOauthInfo = JsonConvert.DeserializeObject<NaverMarketInfo>(jResult.ToString());

            //OAuth 인증 정보 업데이트
            UpdateNaverOauthToken(_db, _iSiteKey);

            // Returns true only after the new token and its cutoff have been written to om_sitekey
            // and to memory.
            return true;
        }

        /// <summary>
        /// 전자서명 생성하기
        /// </summary>
        /// <param name="_sTimesTamp"></param>
        /// <returns></returns>
        private string GetClientSecretSign(string _sTimesTamp)
        {
            // Builds the plain text as client_id + "_" + timestamp. For example, client "abc" with
            // timestamp "T" gives "abc_T".
            string sResult = string.Empty;
            string plainText = NaverMarketOauthInfo.client_id + "_" + _sTimesTamp;
            // client_secret is used directly as the BCrypt salt, so it must be a valid BCrypt salt
            // string for HashPassword to succeed.
            string bcryptSalt = NaverMarketOauthInfo.client_secret;

            try
            {
                sResult = (BCrypt.Net.BCrypt.HashPassword(plainText, bcryptSalt)); //<=== DLL ==> BCrypt
            }
            catch (Exception ex)
            {
                // On failure a message box is always shown, whatever the caller wants, and the
                // empty string is returned.
                MsgBox.ShowExclamation(ex.Message + " -  전자서명 인증값 생성에 실패하였습니다."
                                                                              , "스마트스토어[인증]");
                return sResult;
            }
            return sResult;
        }

        /// <summary>
        /// 네이버 마켓 OAuth 인증정보 업데이트
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iSiteKey"></param>
        private void UpdateNaverOauthToken(Database _db, int _iSiteKey)
        {
            // The cutoff is the lifetime in seconds minus 60. For example, expires_in 10800 gives
            // a cutoff 2 hours 59 minutes from now.
            DateTime dtAccessToeken_Time = DateTime.Now + TimeSpan.FromSeconds(NaverMarketOauthInfo.expires_in - 60);

            string sQuery = string.Empty;
            sQuery = "UPDATE om_sitekey AS a SET";
            // Single quotes are doubled so the token stays one SQL string literal. A null token is
            // stored as an empty string.
            sQuery += " a.accesstoken = '" + (NaverMarketOauthInfo.access_token ?? "").Replace("'", "''") + "'";
            // Written as local time in "yyyy-MM-dd HH:mm:ss" form. NaverOAuthInfo reads this
            // column back into expires_at on the next load.
            sQuery += " , a.expires_at = '" + dtAccessToeken_Time.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            sQuery += " WHERE";
            sQuery += " a.code = " + _iSiteKey;

            // Persists the token so another run or instance can reuse it through NaverOAuthInfo
            // without requesting a new one.
            _db.ExecuteNonQuery(sQuery);
            // Keeps the in-memory cutoff equal to the stored one, so IsValidateAccessToken gives
            // the same answer before and after a reload.
            NaverMarketOauthInfo.expires_at = dtAccessToeken_Time;
        }

        #region [ 상품 API ]
        /// <summary>
        /// 네이버마켓 상품 조회
        /// </summary>
        /// <returns></returns>
        public DataTable NaverTotalProdSearch(Database _db, int iDateType, string _sStartDate, string _sEndDate, int iProdType, string _sPCode, string _sStatus
                                            , bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
        {
            // Stays null until the first page reports items. A null return therefore means no
            // items, a failed authentication, or an error while messages were shown.
            DataTable rtnTable = null;
            DataTable dt = null;
            
            string sJson = string.Empty;
            string sJson_Next = string.Empty;
            double totalElements = 0;
            double totalPages = 0;
            // Pages are counted from 1 and hold 50 items each. The first call both fetches data
            // and reports totalElements and totalPages.
            int iPage = 1;
            int iSize = 50;

            try
            {
                // Authentication is optional here because callers that have already called
                // RequestOAuth for this site key can skip it.
                if (_bOauthYn)
                {
                    if (!RequestOAuth(_db, _iSiteKey))
                        return null;
                }

                sJson = string.Empty;
                sJson = NaverTotalProdSearch_Det(_db, iDateType, _sStartDate, _sEndDate, iProdType, _sPCode, _sStatus, iPage, iSize, _bMsgYn);

                if (sJson != "")
                {
                    JObject jResult = JObject.Parse(sJson);
                    // The totals are read as doubles, so the page loop below compares an int
                    // counter against a double.
                    if (jResult.SelectToken("totalElements") != null)
                        totalElements = (double)jResult.SelectToken("totalElements");
                    if (jResult.SelectToken("totalPages") != null)
                        totalPages = (double)jResult.SelectToken("totalPages");

                    // A reply with no items ends the search with null. Any server message is shown
                    // even when _bMsgYn is false.
                    if (totalElements == 0)
                    {
                        if (jResult.SelectToken("message") != null)
                            MessageBox.Show(jResult.SelectToken("message").ToString());

                        return null;
                    }

                    // The result table is a copy of the template, so its columns match the parsed
                    // page tables and ImportRow keeps every value.
                    rtnTable = NaverMarketProdSearchEmptyTable().Copy();

                    dt = null;
                    NaverTotalProdSearch_Passing(sJson, out dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                            rtnTable.ImportRow(row);
                    }

                    // Fetches the remaining pages 2 through totalPages. For example, 120 items at
                    // 50 per page gives totalPages 3, so pages 2 and 3 are requested.
                    if (totalPages > 1)
                    {
                        #region  >> 2페이지 이상시
                        for (int i = 2; i <= totalPages; i++)
                        {
                            sJson_Next = "";
                            dt = null;

                            sJson_Next = NaverTotalProdSearch_Det(_db, iDateType, _sStartDate, _sEndDate, iProdType, _sPCode, _sStatus, i, iSize, _bMsgYn);

                            // A page that comes back empty is skipped without notice, so the
                            // result can hold fewer rows than totalElements.
                            if (sJson_Next != "")
                            {
                                NaverTotalProdSearch_Passing(sJson_Next, out dt);

                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    foreach (DataRow row in dt.Rows)
                                        rtnTable.ImportRow(row);
                                }
                            }
                        }
                        #endregion >> 2페이지 이상시
                    }
                }
            }
            catch (Exception ex)
            {
                // With _bMsgYn false the exception is not shown, and the method falls through to
                // return the rows gathered before the error, or null.
                if (_bMsgYn)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
            }

            return rtnTable;
        }

        /// <summary>
        /// Sends one page of the product search as a JSON body through the relay and returns the
        /// raw reply. It returns an empty string on any failure.
        /// </summary>
        private string NaverTotalProdSearch_Det(Database _db, int iDateType, string _sStartDate, string _sEndDate, int iProdType, string _sPCode, string _sStatus, int _iPage = 1, int _iSize = 50, bool _bMsgYn = false)
        {
            string sResult = string.Empty;
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3
                                                        | SecurityProtocolType.Tls
                                                        | SecurityProtocolType.Tls11
                                                        | SecurityProtocolType.Tls12
                                                        | SecurityProtocolType.Tls13;

                string sPath = "https://api.commerce.naver.com/external/v1/products/search";

                string sDateType = string.Empty;

                // 조회기준일자(1:상품등록일,2:판매시작일,3:판매종료일,4:변경일시)
                if (iDateType > 0)
                {
                    // Maps the date-type code to the API's dateType value. Zero, negative or
                    // unknown codes leave dateType as an empty string.
                    if (iDateType == 1)
                        sDateType = "PROD_REG_DAY";
                    else if (iDateType == 2)
                        sDateType = "SALE_START_DAY";
                    else if (iDateType == 3)
                        sDateType = "SALE_END_DAY";
                    else if (iDateType == 4)
                        sDateType = "PROD_MOD_DAY";
                }

                string[] arrStatus;

                // "-1" selects all eight status values. Any other value is sent as a single
                // status, and null becomes an empty string.
                if (_sStatus == "-1")
                {
                    //전체
                    arrStatus = new string[] { "WAIT", "SALE", "OUTOFSTOCK", "UNADMISSION", "REJECTION", "SUSPENSION", "CLOSE", "PROHIBITION" };
                }
                else
                {
                    arrStatus = new string[] { _sStatus ?? "" };
                }

                object sBody;
                // A keyword filter is added only when both a product type above zero and a
                // non-empty code are given. Otherwise only status, paging and date fields are
                // sent.
                if (iProdType > 0 && !string.IsNullOrEmpty(_sPCode))
                {
                    if (iProdType == 1)
                    {
                        // Type 1 parses the code as a long and sends it in a one-element array. A
                        // non-numeric code throws, and the catch makes the method return an empty
                        // string.
                        long[] lCode = new long[] { long.Parse(_sPCode) };
                        sBody = new
                        {
                            searchKeywordType = "CHANNEL_PRODUCT_NO",
                            originProductNos = lCode,
                            channelProductStatusTypes = arrStatus,
                            page = _iPage,
                            size = _iSize,
                            dateType = sDateType,
                            fromDate = _sStartDate,
                            toDate = _sEndDate
                        };
                    }
                    else
                    {
                        // Any other type sends the code text unchanged under
                        // sellerManagementCodes, with SELLER_CODE as the keyword type.
                        sBody = new
                        {
                            searchKeywordType = "SELLER_CODE",
                            sellerManagementCodes = _sPCode,
                            channelProductStatusTypes = arrStatus,
                            page = _iPage,
                            size = _iSize,
                            dateType = sDateType,
                            fromDate = _sStartDate,
                            toDate = _sEndDate
                        };
                    }
                }
                else
                {
                    sBody = new
                    {
                        channelProductStatusTypes = arrStatus,
                        page = _iPage,
                        size = _iSize,
                        dateType = sDateType,
                        fromDate = _sStartDate,
                        toDate = _sEndDate
                    };
                }

                // The anonymous object's property names become the JSON keys. The API date range
                // comes from fromDate and toDate exactly as the caller formatted them.
                string sTheList = JsonConvert.SerializeObject(sBody);

                //POST 방식으로 MJOpenMarketWorker => MJ_URL 서버에 Request 요청
                string sRequest_URI = MJ_URL + "PostSelectInfo.php"
                                        + string.Format("?url={0}&openApiKey={1}",
                                            Uri.EscapeDataString(sPath),
                                            NaverMarketOauthInfo.access_token);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sRequest_URI);
                req.Method = "POST";
                // The body is written and the writer closed before GetResponse, so the full JSON
                // is sent with the request.
                StreamWriter writer = new StreamWriter(req.GetRequestStream());
                writer.Write(sTheList);
                writer.Close();


                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        if (resp.StatusCode == HttpStatusCode.OK)
                        {
                            sResult = sr.ReadToEnd();
                        }
                        else
                        {
                            // A non-OK status always shows a message box, whatever _bMsgYn says,
                            // and returns the still-empty result.
                            MsgBox.ShowExclamation(resp.StatusCode.ToString() + " : 오류로 인증되지 않았습니다."
                                                                                          , "스마트스토어[인증]");
                            return sResult;
                        }
                    }
                }

                return sResult;

            }
            catch (Exception ex)
            {
                if (_bMsgYn)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            // Reached only after an exception, so callers receive an empty string, which
            // NaverTotalProdSearch treats as a page with no data.
            return sResult;
        }

        /// <summary>
        /// Each entry in contents holds a channelProducts array, and each channel product becomes
        /// one row. One product listed on two channels therefore yields two rows.
        /// </summary>
        private void NaverTotalProdSearch_Passing(string _sJson, out DataTable _dtTable)
        {
            _dtTable = null;
            try
            {
                // The table is assigned before parsing, so callers get a table even when the JSON
                // cannot be read.
                _dtTable = NaverMarketProdSearchEmptyTable().Copy();
                var json = JObject.Parse(_sJson);
                foreach (var t in json["contents"].ToArray())
                {
                    #region  >> 채널별 상품번호
                    foreach (var k in t["channelProducts"].ToArray())
                    {
                        DataRow row = _dtTable.NewRow();

                        // Each field is copied only when the key exists. Missing keys leave DBNull
                        // in the column, numbers are stored as double, and name is stored under
                        // o_pname.
                        if (k["originProductNo"] != null)
                            row["originProductNo"] = (double)k["originProductNo"];
                        if (k["channelProductNo"] != null)
                            row["channelProductNo"] = (double)k["channelProductNo"];
                        if (k["channelServiceType"] != null)
                            row["channelServiceType"] = (string)k["channelServiceType"];
                        if (k["categoryId"] != null)
                            row["categoryId"] = (string)k["categoryId"];
                        if (k["name"] != null)
                            row["o_pname"] = (string)k["name"];
                        if (k["sellerManagementCode"] != null)
                            row["sellerManagementCode"] = (string)k["sellerManagementCode"];

                        if (k["statusType"] != null)
                            row["statusType"] = (string)k["statusType"];
                        if (k["channelProductDisplayStatusType"] != null)
                            row["channelProductDisplayStatusType"] = (string)k["channelProductDisplayStatusType"];
                        if (k["salePrice"] != null)
                            row["salePrice"] = (double)k["salePrice"];
                        if (k["discountedPrice"] != null)
                            row["discountedPrice"] = (double)k["discountedPrice"];
                        if (k["stockQuantity"] != null)
                            row["stockQuantity"] = (double)k["stockQuantity"];
                        if (k["knowledgeShoppingProductRegistration"] != null)
                            row["knowledgeShoppingProductRegistration"] = (bool)k["knowledgeShoppingProductRegistration"];

                        if (k["deliveryAttributeType"] != null)
                            row["deliveryAttributeType"] = (string)k["deliveryAttributeType"];
                        if (k["deliveryCompany"] != null)
                            row["deliveryCompany"] = (string)k["deliveryCompany"];
                        if (k["deliveryFee"] != null)
                            row["deliveryFee"] = (double)k["deliveryFee"];
                        if (k["returnFee"] != null)
                            row["returnFee"] = (double)k["returnFee"];
                        if (k["exchangeFee"] != null)
                            row["exchangeFee"] = (double)k["exchangeFee"];

                        if (k["multiPurchaseDiscount"] != null)
                            row["multiPurchaseDiscount"] = (double)k["multiPurchaseDiscount"];
                        if (k["multiPurchaseDiscountUnitType"] != null)
                            row["multiPurchaseDiscountUnitType"] = (string)k["multiPurchaseDiscountUnitType"];
                        if (k["sellerPurchasePoint"] != null)
                            row["sellerPurchasePoint"] = (double)k["sellerPurchasePoint"];
                        if (k["sellerPurchasePointUnitType"] != null)
                            row["sellerPurchasePointUnitType"] = (string)k["sellerPurchasePointUnitType"];
                        if (k["managerPurchasePoint"] != null)
                            row["managerPurchasePoint"] = (double)k["managerPurchasePoint"];
                        if (k["textReviewPoint"] != null)
                            row["textReviewPoint"] = (double)k["textReviewPoint"];
                        if (k["photoVideoReviewPoint"] != null)
                            row["photoVideoReviewPoint"] = (double)k["photoVideoReviewPoint"];
                        if (k["regularCustomerPoint"] != null)
                            row["regularCustomerPoint"] = (double)k["regularCustomerPoint"];
                        if (k["freeInterest"] != null)
                            row["freeInterest"] = (double)k["freeInterest"];
                        if (k["gift"] != null)
                            row["gift"] = (string)k["gift"];

                        if (k["saleStartDate"] != null)
                            row["saleStartDate"] = (DateTime)k["saleStartDate"];
                        if (k["saleEndDate"] != null)
                            row["saleEndDate"] = (DateTime)k["saleEndDate"];
                        if (k["regDate"] != null)
                            row["regDate"] = (DateTime)k["regDate"];
                        if (k["modifiedDate"] != null)
                            row["modifiedDate"] = (DateTime)k["modifiedDate"];

                        // Any exception in the loop is swallowed, leaving _dtTable with the rows
                        // added before the failing entry.
                        _dtTable.Rows.Add(row);
                    }
                    #endregion << 채널별 상품번호
                }
            }
            catch
            {
            }
        }
        #endregion [ 상품 API ]

        #region [ 주문수집 API ]
        /// <summary>
        /// 네이버마켓 전체주문조회
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bMsgYn"></param>
        public DataTable NaverMainOrderSearch(Database _db, string _sStartDate, string _sEndDate
                                            , string _sOrderType, string _sProdOrdId = ""
                                            , bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1, bool _packGroupYn = false)
        {
            // Stays null only if authentication fails. Otherwise it starts as an empty template
            // copy and gathers detail rows from every cursor page.
            DataTable rtnTable = null;
            DataTable dt = null;
            DataTable tmpTable = null;

            string sMoreFrom = string.Empty;
            string sMoreSequence = string.Empty;
            string sJson = string.Empty;
            // Format for the moreFrom cursor time. It expects an AM/PM marker before the hour, and
            // because the provider is null it is parsed with the current culture.
            string ss_format = "yyyy-MM-dd tt h:mm:ss";
            // Inputs must be "yyyy-MM-dd". The range covers the start day from midnight to the end
            // day at 23:59:59, and ParseExact throws to the caller if the format differs.
            string sStime = _sStartDate + " 00:00:00";
            string sEtime = _sEndDate + " 23:59:59";

            string sOrderType = _sOrderType;
            string sMoreSeq = "";

            DateTime dtStime = DateTime.ParseExact(sStime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            DateTime dtEtime = DateTime.ParseExact(sEtime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            // Converted to ISO form with the host's offset, for example "T00:00:00.000+09:00" on a
            // UTC+9 machine. NaverTotalOrderSearch parses that exact format.
            sStime = dtStime.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
            sEtime = dtEtime.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
            
            // 네이버 조회일자에 맞춰서
            int lookup_period = 15; // 주문 조회 최대 기간 (최대 365일이지만 성능문제로 15일)
            DateTime dtSdate = Convert.ToDateTime(sEtime);
            dtSdate = dtSdate.AddDays(lookup_period);
            DateTime dtEdate = Convert.ToDateTime(dtSdate.ToString("yyyy-MM-dd") + " 23:59:59");

            try
            {
                if (_bOauthYn)
                {
                    // Authentication is optional. On failure the still-null table is returned.
                    if (!RequestOAuth(_db, _iSiteKey))
                        return rtnTable;
                }

                rtnTable = NaverMarketOrderSearchDetEmptyTable().Copy();

                // Each pass requests one page of status changes. The loop repeats while the reply
                // returns a moreSequence cursor.
                do
                {
                sJson = "";
                sJson = NaverTotalOrderSearch(_db, sStime, sEtime, sOrderType, sMoreSeq, _bMsgYn);
                // Cleared right after the request, so the loop ends unless this reply supplies a
                // new cursor.
                sMoreSeq = "";
                
                // Only a reply containing the text "data" is parsed. An empty reply neither parses
                // nor shows a message and ends the loop.
                if (sJson != "" && sJson.Contains("data"))
                {
                    NaverTotalOrderSearch_Passing(sJson, out tmpTable, out sMoreFrom, out sMoreSequence);

                    if (tmpTable != null && tmpTable.Rows.Count > 0)
                    {
                        dt = null;

                        // 상품 주문 번호로 사용자가 선별된 값을 필터링
                        var list = tmpTable.AsEnumerable()
                            .Where(row => row.Field<string>("productOrderId").Contains(_sProdOrdId))
                            .Select(row => row.Field<string>("productOrderId"))
                            .Distinct().ToArray();

                        // An empty _sProdOrdId matches every id, while a non-empty one keeps ids
                        // containing it as a substring. Distinct drops repeated ids,
                        // authentication is skipped because it was checked above, and the grouped
                        // parser is used.
                        dt = NaverDetOrderSearch(_db, list, _bMsgYn, false, _iSiteKey, true, _packGroupYn);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // [2021-03-31] 네이버 API 결재금액 항목 명칭 불일치 보정 처리
                            foreach (DataRow row in dt.Rows)
                            {
                                // Folds both delivery fees into the payment total. For example,
                                // 10000 + 2500 + 3000 stores 15500 in p_totalPaymentAmount.
                                row["p_totalPaymentAmount"] = (Convert.ToDouble(row["p_totalPaymentAmount"].ToString())
                                                + Convert.ToDouble(row["p_deliveryFeeAmount"].ToString())
                                                + Convert.ToDouble(row["p_sectionDeliveryFee"].ToString()));

                                // 마지막 변경 코드
                                DataRow[] rows = tmpTable.Select(string.Format("orderId = {0}", row["o_orderId"]));
                                // Copies lastChangedType from the first status row of the same
                                // order onto the detail row before it is imported.
                                if (rows != null && rows.Length > 0)
                                    row["lastChangedType"] = rows[0]["lastChangedType"].ToString();

                                // ImportRow copies the row into the result, so the later fix-up
                                // pass edits rtnTable's copy, not dt.
                                rtnTable.ImportRow(row);
                            }
                        }

                        // Second pass keyed by the quoted orderId. When several status rows share
                        // one order, the last one processed sets lastChangedType on every matching
                        // detail row, including rows kept from earlier pages.
                        if (rtnTable != null && rtnTable.Rows.Count > 0)
                        {
                            // 마지막 변경 코드 값 업데이트
                            foreach (DataRow row in tmpTable.Rows)
                            {
                                DataRow[] rows = rtnTable.Select(" o_orderId = '" + row["orderId"].ToString() + "'");
                                if (rows.Length > 0)
                                {
                                    foreach (var _row in rows)
                                        _row["lastChangedType"] = row["lastChangedType"];
                                }
                            }
                            // Marks all edits as accepted, so callers see every row as unchanged.
                            rtnTable.AcceptChanges();
                        }
                    }

                    // A cursor means more changes are waiting. If moreFrom parses, the next
                    // request starts from that time; if not, the old start is kept and only the
                    // sequence advances.
                    if (sMoreSequence != "")
                    {
                        DateTime dtValue;
                        if (sMoreFrom != "" && DateTime.TryParseExact(sMoreFrom, ss_format, null, DateTimeStyles.None, out dtValue))
                        {
                            sStime = dtValue.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        }
                        
                        sMoreSeq = sMoreSequence;
                    }

                }
                else if (sJson.Contains("message"))
                {
                    JObject jResult = JObject.Parse(sJson);
                    if (jResult.SelectToken("message") != null)
                        MessageBox.Show(jResult.SelectToken("message").ToString());
                }
                } while (sMoreSeq != "");
            }
            catch (Exception ex)
            {
                // With _bMsgYn false the error is silent, and the rows collected from earlier
                // pages are returned.
                if (_bMsgYn)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
            }

            return rtnTable;
        }

        /// <summary>
        /// The out values start empty, so a missing cursor or an unparsable reply reads as no more
        /// pages and ends the caller's loop.
        /// </summary>
        private void NaverTotalOrderSearch_Passing(string _sJson, out DataTable _dtTable, out string _sMoreFrom, out string _sMoreSequence)
        {
            _dtTable = null;
            _sMoreFrom = "";
            _sMoreSequence = "";
            try
            {
                // Template copy made before parsing, so callers get a table even when the JSON is
                // bad. Any exception keeps the rows added so far.
                _dtTable = NaverMarketOrderSearchMainEmptyTable().Copy();

                JObject jResult = JObject.Parse(_sJson);

                if (jResult.SelectToken("data") != null)
                {
                    // Both cursor values sit under data.more, and either can be missing
                    // independently of the other.
                    if (jResult.SelectToken("data.more") != null)
                    {
                        if (jResult.SelectToken("data.more.moreFrom") != null)
                            _sMoreFrom = jResult.SelectToken("data.more.moreFrom").ToString();
                        if (jResult.SelectToken("data.more.moreSequence") != null)
                            _sMoreSequence = jResult.SelectToken("data.more.moreSequence").ToString();
                    }

                    if (jResult.SelectToken("data.lastChangeStatuses") != null)
                    {
                        foreach (var t in jResult.SelectToken("data.lastChangeStatuses").ToArray())
                        {
                            // One row per lastChangeStatuses entry, holding only orderId,
                            // productOrderId and lastChangedType. Missing keys stay DBNull.
                            DataRow row = _dtTable.NewRow();

                            if (t["orderId"] != null)
                                row["orderId"] = (string)t["orderId"];
                            if (t["productOrderId"] != null)
                                row["productOrderId"] = (string)t["productOrderId"];
                            if (t["lastChangedType"] != null)
                                row["lastChangedType"] = (string)t["lastChangedType"];

                            _dtTable.Rows.Add(row);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 스마트스토어 주문 번호 리스트로 조회 총계
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sStime"></param>
        /// <param name="_sEtime"></param>
        /// <param name="_sOrderType"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        private string NaverTotalOrderSearch(Database _db, string _sStime, string _sEtime
                                            , string _sOrderType = "", string _sMoreSeq = "", bool _bMsgYn = false)
        {
            // Queries one page of status changes in a time window through the relay and returns
            // the raw JSON, or an empty string on failure.
            string rtnJson = "";

            try
            {
                string sParam = string.Empty;
                string sFrom = string.Empty;
                string sTo = string.Empty;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3
                                                        | SecurityProtocolType.Tls
                                                        | SecurityProtocolType.Tls11
                                                        | SecurityProtocolType.Tls12
                                                        | SecurityProtocolType.Tls13;

                // String Date Parsing
                DateTime dtSele = DateTime.ParseExact(_sStime, "yyyy-MM-ddTHH:mm:ss.fffzzz", System.Globalization.CultureInfo.InvariantCulture);
                // Both bounds must be in the "yyyy-MM-ddTHH:mm:ss.fffzzz" form produced by
                // NaverMainOrderSearch, or ParseExact throws and an empty string is returned.
                DateTime dtSele2 = DateTime.ParseExact(_sEtime, "yyyy-MM-ddTHH:mm:ss.fffzzz", System.Globalization.CultureInfo.InvariantCulture);

                // String Date Parsing
                sFrom = dtSele.ToString("yyyy-MM-ddTHH:mm:ss.fff+09:00").Replace("+", "%2B");
                // Writes the local clock time followed by the literal text "+09:00", whatever the
                // host's offset is. The plus sign becomes %2B so it survives the query string, for
                // example "T00:00:00.000%2B09:00".
                sTo = dtSele2.ToString("yyyy-MM-ddTHH:mm:ss.fff+09:00").Replace("+", "%2B");

                // lastChangedTo is always sent. The order type and the moreSequence cursor are
                // appended only when they are non-empty.
                sParam += "&lastChangedTo=" + sTo;

                if (_sOrderType != "")
                {
                    sParam += "&lastChangedType=" + _sOrderType;
                }

                if (_sMoreSeq != "")
                {
                    sParam += "&moreSequence=" + _sMoreSeq;
                }

                string sPath = "https://api.commerce.naver.com/external/v1/pay-order/seller/product-orders/last-changed-statuses";

                //GET 방식으로 MJOpenMarketWorker => MJ_URL 서버에 Request 요청
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(MJ_URL + "GetSpecialSelectInfo.php"
                                                                            + string.Format("?url={0}&lastChangedFrom={1}{2}&openapikey={3}"
                                                                                , sPath , sFrom , sParam,NaverMarketOauthInfo.access_token));
                // The API URL and the parameters are appended without escaping, and the token goes
                // in as openapikey. lastChangedFrom is always the first parameter after url.
                req.Method = "GET";

                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        if (resp.StatusCode == HttpStatusCode.OK)
                        {
                            rtnJson = sr.ReadToEnd();
                        }
                        else
                        {
                            // A non-OK status shows a message box whatever _bMsgYn says, and
                            // returns an empty string.
                            MsgBox.ShowExclamation(resp.StatusCode.ToString() + " : 오류로 인증되지 않았습니다."
                                                                          , "스마트스토어[인증]");
                            return rtnJson;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bMsgYn)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            // An exception also yields an empty string, which the caller's "data" check rejects.
            return rtnJson;
        }

        /// <summary>
        /// 주문 번호 리스트로 조회
        /// </summary>
        public DataTable NaverDetOrderSearch(Database _db, string[] _sOrder, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1, bool _isGroupView = true, bool _packGroupYn = false)
        {
            // Fetches full details for a list of product order ids and parses them into a grouped
            // or a flat table. Null means failure.
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3
                                                        | SecurityProtocolType.Tls
                                                        | SecurityProtocolType.Tls11
                                                        | SecurityProtocolType.Tls12
                                                        | SecurityProtocolType.Tls13;

                DataTable rtnTable = null; 

                // Authentication is optional. NaverMainOrderSearch passes false because it has
                // already authenticated.
                if (_bOauthYn)
                {
                    if (!RequestOAuth(_db, _iSiteKey))
                        return rtnTable;
                }

                string sPath = "https://api.commerce.naver.com/external/v1/pay-order/seller/product-orders/query";

                // Serialized as {"productOrderIds":[...]}. An empty id array is still posted.
                var body = new
                {
                    productOrderIds = _sOrder
                };
                string sTheList = JsonConvert.SerializeObject(body);

                //POST 방식으로 MJOpenMarketWorker => MJ_URL 서버에 Request 요청
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(MJ_URL + "PostSelectInfo.php"
                                                                            + string.Format("?url={0}&openApiKey={1}",
                                                                                Uri.EscapeDataString(sPath),
                                                                                NaverMarketOauthInfo.access_token));
                req.Method = "POST";
                StreamWriter writer = new StreamWriter(req.GetRequestStream());
                writer.Write(sTheList);
                writer.Close();


                string data = string.Empty;
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        if (resp.StatusCode == HttpStatusCode.OK)
                        {
                            data = sr.ReadToEnd();
                            // _isGroupView picks the parser, and _packGroupYn is passed only to
                            // the grouped one.
                            if (_isGroupView)
                                NaverDetOrderGroupSearch_Passing(data, out rtnTable, _packGroupYn);
                            else
                                NaverDetOrderSearch_Passing(data, out rtnTable);
                        }
                        else
                        {
                            if (_bMsgYn)
                                MsgBox.ShowExclamation(resp.StatusCode.ToString() + " : 오류로 인증되지 않았습니다."
                                                                              , "스마트스토어[인증]");
                            // A non-OK status returns null. The message is shown only when _bMsgYn
                            // is set.
                            return null;
                        }
                    }
                }
                return rtnTable;
            }
            catch (Exception ex)
            {
                // Any exception returns null, with the message shown only when _bMsgYn is set.
                if (_bMsgYn)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return null;
        }
        #endregion [ 주문수집 API ]
    }
}
