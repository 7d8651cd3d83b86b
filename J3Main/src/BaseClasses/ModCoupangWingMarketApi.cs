using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Single shared client whose private fields hold the credentials of exactly one site key at a
    /// time; every public method compares the requested site key with iSiteKeyCode before reusing
    /// them. Calls that alternate between site keys each reload and overwrite the same fields, so
    /// the order of calls decides which keys a request carries.
    /// </summary>
    public class ModCoupangWingMarketApi
    {
        #region 공통 함수
        //조회 URL
        private string sDEFAULT_URL = "https://image2.example";
        //상수값
        private const string sDEFAULT_PATH = "/image/OpenMarket/Coupang/coupang-api.php";
        /// <summary>
        /// Post, Get, Put and Delete overwrite the scheme and port of the built URI with these two
        /// constants, so the configured host is always reached over https on port 443 whatever
        /// scheme or port the configured value itself carries.
        /// </summary>
        private const string sSCHEMA = "https";
        private const int iPORT = 443;
        /// <summary>
        /// Milliseconds, i.e. 90 seconds; assigned to HttpWebRequest.Timeout on every request,
        /// which bounds both the GetRequestStream and the GetResponse calls of that request.
        /// </summary>
        private const int iTIME_OUT = 90000;
        /// <summary>
        /// Timestamp pattern with a literal T and a 24-hour hour field, used when the product
        /// time-frame search turns its DateTime bounds into query text.
        /// </summary>
        private const string sDATE_FORMAT_1 = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// Date-only pattern used for the return-request and inquiry date ranges, so any time of
        /// day on the DateTime arguments is dropped before the query is built.
        /// </summary>
        private const string sDATE_FORMAT_2 = "yyyy-MM-dd";
        /// <summary>
        /// Message thrown by every public entry point when LoadAuthInfo cannot find credentials for
        /// the requested site key; the call stops before any request is built.
        /// </summary>
        private const string sAUTH_FAIL_MSG = "쿠팡 인증정보를 불러올 수 없습니다.";

        //HTTP 메소드
        private const string GET = "GET";
        /// <summary>
        /// These strings go into the method field of the request envelope as the Coupang-side verb;
        /// the request to the configured host itself is always sent by Post as an HTTP POST,
        /// whatever verb the envelope names.
        /// </summary>
        private const string POST = "POST";
        private const string PUT = "PUT";
        private const string DELETE = "DELETE";

        //API 경로
        private const string sGetOutboundPlacePath = "/v2/providers/marketplace_openapi/apis/api/v1/vendor/shipping-place/outbound";
        /// <summary>
        /// Coupang API paths; the templates with placeholders are filled with string.Format by the
        /// matching *Api method, and wherever a vendors/{0} segment appears, {0} is the vendor ID
        /// loaded by LoadAuthInfo.
        /// </summary>
        private const string sGetSearchProductsPaginationPath = "/v2/providers/seller_api/apis/api/v1/marketplace/seller-products";
        private const string sGetSearchProductsTimePath = "/v2/providers/seller_api/apis/api/v1/marketplace/seller-products/time-frame";
        /// <summary>
        /// {0} is the seller product ID, formatted from a long in GetProductDetailApi.
        /// </summary>
        private const string sGetProductDetailPath = "/v2/providers/seller_api/apis/api/v1/marketplace/seller-products/{0}";
        /// <summary>
        /// {0} is the vendor item (option) ID and {1} the quantity; UpdateProdQtyApi formats a
        /// double into {1}, so the current culture decides how a fractional quantity is written
        /// into the path.
        /// </summary>
        private const string sUpdateProdQtyPath = "/v2/providers/seller_api/apis/api/v1/marketplace/vendor-items/{0}/quantities/{1}";
        private const string sOrdersheetsPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/ordersheets";
        /// <summary>
        /// Single-order template: {0} is the vendor ID and {1} the order ID, placed before the
        /// trailing ordersheets segment rather than after it as in the list path above.
        /// </summary>
        private const string sOrdersheetPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/{1}/ordersheets";
        /// <summary>
        /// Acknowledgement target for moving shipment boxes to product-preparing; only the vendor
        /// ID is in the path, while the box IDs travel in the request body.
        /// </summary>
        private const string sOrderSheetReadyPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/ordersheets/acknowledgement";
        private const string sOrderInvoicesPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/orders/invoices";
        /// <summary>
        /// Used instead of sOrderInvoicesPath when OrderInvoicesApi is called with _bIsUpdate true;
        /// the body is the same for both.
        /// </summary>
        private const string sOrderUpdateInvoicesPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/orders/updateInvoices";
        /// <summary>
        /// {1} is the return receipt ID; StoppedShipmentApi also repeats it in the body next to the
        /// cancel count.
        /// </summary>
        private const string sStoppedShipmentPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/returnRequests/{1}/stoppedShipment";
        private const string sReturnPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/returnRequests";
        private const string sOnlineInquiriesPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/onlineInquiries";
        /// <summary>
        /// {1} is the ID of the product inquiry the reply is attached to.
        /// </summary>
        private const string sOnlineInquiriesReplicesPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/onlineInquiries/{1}/replies";
        private const string sCallCenterInquiriesPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/callCenterInquiries";
        /// <summary>
        /// {1} is the call-center inquiry ID; the confirms path below has the same shape and
        /// differs only in its last segment.
        /// </summary>
        private const string sAddCallCenterInquiryAnswerPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/callCenterInquiries/{1}/replies";
        private const string sCallCenterInquiryConfirmsPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/callCenterInquiries/{1}/confirms";
        /// <summary>
        /// Same template shape as sStoppedShipmentPath, {0} vendor ID and {1} receipt ID, filled in
        /// CompletedShipmentApi.
        /// </summary>
        private string sCompletedShipmentPath = "/v2/providers/openapi/apis/api/v4/vendors/{0}/returnRequests/{1}/completedShipment";

        //DB 정보
        private string sVendorId = "";
        /// <summary>
        /// Credentials of the currently loaded site key, filled together by LoadAuthInfo from key1,
        /// key2 and key3 of om_sitekey; every request envelope copies the access and secret keys,
        /// and the vendor ID goes into paths, queries and bodies.
        /// </summary>
        private string sAccessKey = "";
        private string sSecretKey = "";
        /// <summary>
        /// Site key whose credentials are loaded. It starts at -1, so the first call with any other
        /// code loads from the database; a call passing -1 with _bAuthYn false skips loading and
        /// runs with the empty strings above.
        /// </summary>
        private int iSiteKeyCode = -1;

        //json serialize setting
        private Newtonsoft.Json.JsonSerializerSettings jsonSerializerSetting;

        /// <summary>
        /// Runs once through the Lazy singleton: widens the process-wide TLS protocol set, prepares
        /// the deserialization settings and builds the base URL from GVar.OPENMARKET_VELMETOR_URL.
        /// </summary>
        public ModCoupangWingMarketApi()
        {
            try
            {
                // ServicePointManager.SecurityProtocol is global to the process, so this affects
                // every HttpWebRequest in the application, not only this client; if the runtime
                // rejects one of the flags, the empty catch leaves the previous setting in place
                // and construction continues.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            }
            catch
            {
            }
            // Used only when reading replies. NullValueHandling.Ignore keeps a property's
            // initializer when the JSON holds null, so errorCode stays string.Empty and isSuccess
            // is not broken by a null errorCode; MissingMemberHandling.Ignore lets reply fields
            // that the models do not declare pass without error.
            jsonSerializerSetting = new JsonSerializerSettings() {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore,
            };

            sDEFAULT_URL = "https://"+ GVar.OPENMARKET_VELMETOR_URL;
        }
        //싱글톤
        private static readonly Lazy<ModCoupangWingMarketApi> instance = new Lazy<ModCoupangWingMarketApi>(() => new ModCoupangWingMarketApi());
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory defaults to thread-safe initialization, so all
        /// callers share one instance and therefore one set of loaded credentials.
        /// </summary>
        public static ModCoupangWingMarketApi Instance
        {
            get
            {
                return instance.Value;
            }
        }

        private void SetVendorId(string _sVendorId)
        {
            sVendorId = _sVendorId;
        }

        private void SetAccessKey(string _sAccessKey)
        {
            sAccessKey = _sAccessKey;
        }

        private void SetSecretKey(string _sSecretKey)
        {
            sSecretKey = _sSecretKey;
        }

        /// <summary>
        /// Builds one column per public property of T and one row per element of data. Properties
        /// holding arrays or nested objects become columns of that type whose cells keep the object
        /// reference, which is how later code reads orderItems, items or returnItems back out with
        /// an as-cast. Example: two CoupangOrderSheet objects give a two-row table whose orderItems
        /// cells hold each sheet's CoupangOrderItem[]. An empty sequence gives the columns with no
        /// rows.
        /// </summary>
        public DataTable ConvertToDataTable<T>(IEnumerable<T> data)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
            {
                // DataColumn does not accept Nullable<T> as its data type, so nullable properties
                // are declared with their underlying type and a null value is stored as DBNull.
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            }

            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                {
                    // Null property values become DBNull; an as-cast on such a cell later yields
                    // null, and ToString yields an empty string.
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                }

                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// Turns ordered key/value pairs into a URL-encoded query without a leading '?', keeping
        /// insertion order. Example: [(vendorId, A1), (status, APPROVED)] gives
        /// vendorId=A1&amp;status=APPROVED; a pair with an empty value still appears, as key=.
        /// </summary>
        private string CreateQueryString(List<KeyValuePair<string, string>> _listQueryInfo)
        {
            // Parsing an empty string only serves to obtain the framework's query collection,
            // whose ToString performs the URL encoding and joins the pairs with '&'.
            NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);

            for (int index = 0; index < _listQueryInfo.Count; index++)
            {
                // Indexer assignment replaces an existing key, so a key repeated in the list keeps
                // only its last value instead of producing two entries.
                queryString[_listQueryInfo[index].Key] = _listQueryInfo[index].Value;
            }
            return queryString.ToString();
        }

        /// <summary>
        /// Reads vendor ID, access key and secret key for one site key code into the instance
        /// fields. Returns false when the query yields no table or no rows, leaving the previous
        /// credentials and iSiteKeyCode untouched, so the next call with the same code tries the
        /// database again.
        /// </summary>
        private bool LoadAuthInfo(MjLib.DB.Database _db, int _iSiteKeyCode)
        {
            string sSql = string.Empty;

            sSql = "SELECT a.key1, a.key2, a.key3 FROM om_sitekey AS a";
            sSql += " WHERE";
            // The code is an int, so it reaches the SQL text as plain digits.
            sSql += " a.code = " + _iSiteKeyCode.ToString();

            using (DataTable dt = _db.GetDataTable(sSql, true, false))
            {
                // A null table and an empty result are both treated as missing credentials;
                // callers turn false into sAUTH_FAIL_MSG.
                if (dt == null)
                {
                    return false;
                }

                if (dt.Rows.Count == 0)
                {
                    return false;
                }

                // Only the first row is used if several rows share the code; key1, key2 and key3
                // are taken as vendor ID, access key and secret key in that order, and ToString
                // turns a DBNull cell into an empty string.
                SetVendorId(dt.Rows[0]["key1"].ToString());
                SetAccessKey(dt.Rows[0]["key2"].ToString());
                SetSecretKey(dt.Rows[0]["key3"].ToString());
            }

            // Recorded only after all three keys are set, so the caching check in the public
            // methods never treats a failed load as loaded.
            this.iSiteKeyCode = _iSiteKeyCode;
            return true;
        }

        private bool IsHaveColumn(string _sFieldName, DataTable _dtTable)
        {
            return _dtTable.Columns.Contains(_sFieldName);
        }
        #endregion

        #region 인증
        /// <summary>
        /// Builds a CEA authorization header value: takes the current UTC time, concatenates it
        /// with method, path and query, signs that text with HMAC-SHA256 over the secret key and
        /// formats the result together with the access key. The same timestamp string goes into
        /// both the signed message and the signed-date field, so the two always agree.
        /// </summary>
        private string GetHmac(string _sMethod, string _sPath, string _sQuery)
        {
            string sAlgorithm = "HmacSHA256";
            string sDatetime;
            DateTime GMTime = DateTime.Now;
            GMTime = GMTime.ToUniversalTime();
            // T and Z are literal characters in this custom format, so the text is two-digit year,
            // month, day, T, 24-hour hours, minutes, seconds and Z, taken from the UTC value
            // computed on the line above.
            sDatetime = GMTime.ToString("yyMMddTHHmmssZ");

            string sFormattedMessage = GenerateFormattedMessage(sDatetime, _sMethod, _sPath, _sQuery);
            string sToken = CreateTokenByHMACSHA256(sFormattedMessage);

            string sFormattedHeader = GenerateFormattedHeader(sAlgorithm, sDatetime, sToken);
            return sFormattedHeader;
        }

        private string GenerateFormattedMessage(string _sDatetime, string _sMethod, string _sPath, string _sQuery)
        {
            // Plain concatenation with no separators: timestamp, verb, path, query. The query is
            // expected without a leading '?', in the form CreateQueryString produces.
            return string.Format("{0}{1}{2}{3}", _sDatetime, _sMethod, _sPath, _sQuery);
        }

        private string GenerateFormattedHeader(string _sAlgorithm, string _sDatetime, string _sSignature)
        {
            // Reads the access key from the instance field at call time, so the header reflects
            // whichever site key was loaded last.
            return string.Format("CEA algorithm={0}, access-key={1}, signed-date={2}, signature={3}", _sAlgorithm, sAccessKey, _sDatetime, _sSignature);
        }

        private string CreateTokenByHMACSHA256(string _sMessage)
        {
            // A null secret is treated as an empty one so the HMAC object can still be
            // constructed.
            sSecretKey = sSecretKey ?? "";

            // ASCIIEncoding maps every non-ASCII character to '?', so both the key and the message
            // are hashed as 7-bit text.
            ASCIIEncoding encoding = new ASCIIEncoding();
            HMACSHA256 hmac = new HMACSHA256(encoding.GetBytes(sSecretKey));
            byte[] message = encoding.GetBytes(_sMessage);

            // HMAC-SHA256 yields 32 bytes, which ByteToString renders as 64 lowercase hex
            // characters.
            return ByteToString(hmac.ComputeHash(message));
        }

        /// <summary>
        /// Hex-encodes a byte array, two lowercase characters per byte; for example the bytes 0x0A
        /// and 0xFF give 0aff, and an empty array gives an empty string.
        /// </summary>
        private string ByteToString(byte[] arrBuff)
        {
            string str = "";

            for (int i = 0; i < arrBuff.Length; i++)
            {
                str += arrBuff[i].ToString("x2");
            }

            return str;
        }
        #endregion


        #region sendhttps
        /// <summary>
        /// Creates an envelope for calls that need neither query nor payload, such as product
        /// detail, single order sheet and stock update.
        /// </summary>
        private CoupangApiBaseRequestData CreateCoupangApiBaseData(string path, string method)
        {
            CoupangApiBaseRequestData data = new CoupangApiBaseRequestData();
            SetCoupangApiBaseData(path, method, data);

            return data;
        }

        /// <summary>
        /// Stamps the Coupang path, the Coupang verb and both keys onto any request object. Payload
        /// classes such as CoupangOrderSheetReady derive from CoupangApiBaseRequestData so this can
        /// be applied to them, and their own fields are serialized into the same JSON object as the
        /// envelope. The keys come from the instance fields, so credentials must be loaded before a
        /// request is built.
        /// </summary>
        private void SetCoupangApiBaseData(string path, string method, CoupangApiBaseRequestData data)
        {
            data.path = path;
            data.method = method;
            data.accessKey = sAccessKey;
            data.secretKey = sSecretKey;
        }

        private CoupangApiBaseRequestDataWithQuery CreateCoupangApiBaseData(string path, string method, string query)
        {
            CoupangApiBaseRequestDataWithQuery data = new CoupangApiBaseRequestDataWithQuery();
            SetCoupangApiBaseData(path, method, query, data);

            return data;
        }

        /// <summary>
        /// Fills the shared envelope fields first and then the query string produced by
        /// CreateQueryString.
        /// </summary>
        private void SetCoupangApiBaseData(string path, string method, string query, CoupangApiBaseRequestDataWithQuery data)
        {
            SetCoupangApiBaseData(path, method, (CoupangApiBaseRequestData)data);
            data.query = query;
        }

        #region Send Http
        /// <summary>
        /// Sends _data as JSON to the configured host plus _sPath by HTTP POST and deserializes the
        /// reply into T. It returns default(T) when the status is anything other than 200 without
        /// an exception, or when a WebException is not a protocol error, such as a timeout or a
        /// connection or name failure; every *Api caller turns that null into SetUnkonwnError.
        /// Other exceptions, for example a JSON parse failure, propagate to the caller.
        /// </summary>
        private T Post<T, H>(string _sPath, H _data)
        {
            T result = default(T);

            // The path is concatenated onto the base URL string, so it must start with '/'; scheme
            // and port are then forced to https and 443.
            UriBuilder builder = new UriBuilder(sDEFAULT_URL + _sPath);
            builder.Scheme = sSCHEMA;
            builder.Port = iPORT;

            string sUrl = builder.Uri.ToString();
            string sMethod = POST;
            // Serialized with default settings, unlike the reply: null properties of the request
            // object are written as JSON null instead of being omitted.
            string sData = JsonConvert.SerializeObject(_data);

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);

                request.Timeout = iTIME_OUT;
                request.Method = sMethod;

                // Body is encoded as UTF-8, matching the charset declared in ContentType.
                byte[] dataBytes = Encoding.UTF8.GetBytes(sData);
                request.ContentType = "application/json;charset=UTF-8";

                // The body has to be written and its stream closed before GetResponse, which is
                // the call that sends the request and waits for the reply.
                using (Stream postStream = request.GetRequestStream())
                {
                    postStream.Write(dataBytes, 0, dataBytes.Length);
                }

                using (HttpWebResponse HttpResponse = (HttpWebResponse)request.GetResponse())
                {
                    // Only status 200 is read; any other status that does not raise an exception
                    // leaves result at default(T).
                    if (HttpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = HttpResponse.GetResponseStream())
                        {
                            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
                            using (StreamReader reader = new StreamReader(stream, encode))
                            {
                                result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                            }
                        }
                    }

                }
            }
            catch (WebException webException)
            {
                // A 4xx or 5xx reply raises a WebException with status ProtocolError; its body is
                // deserialized into the same T, so Coupang's error code and message reach the
                // caller through code, message and isSuccess rather than as an exception.
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    // Read without an explicit encoding, so StreamReader uses its UTF-8 default.
                    using (Stream stream = ((HttpWebResponse)webException.Response).GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Issues a plain HTTP GET to the configured host with _sQuery as the URL query and handles
        /// the reply exactly as Post does, including the protocol-error body and the default(T)
        /// outcomes.
        /// </summary>
        private T Get<T>(string _sPath, string _sQuery = "")
        {
            T result = default(T);

            UriBuilder builder = new UriBuilder(sDEFAULT_URL + _sPath);
            builder.Scheme = sSCHEMA;
            builder.Port = iPORT;
            // UriBuilder adds the leading '?' itself, so _sQuery is passed without one; sUrl is
            // read from the builder right after.
            builder.Query = _sQuery;

            string sUrl = builder.Uri.ToString();
            if (_sQuery.Length > 0)
            {
                builder.Query.ToString().Remove(0, 1);
            }

            string sMethod = GET;

            try
            {
                // No body is written for GET; only the URL, timeout, verb and content type are
                // set.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);

                request.Timeout = iTIME_OUT;
                request.Method = sMethod;
                request.ContentType = "application/json;charset=UTF-8";

                using (HttpWebResponse HttpResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (HttpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = HttpResponse.GetResponseStream())
                        {
                            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
                            using (StreamReader reader = new StreamReader(stream, encode))
                            {
                                result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                            }
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    using (Stream stream = ((HttpWebResponse)webException.Response).GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Convenience overload that turns the key/value list into a query string first.
        /// </summary>
        private T Get<T>(string _sPath, List<KeyValuePair<string, string>> listQuery)
        {
            return Get<T>(_sPath, CreateQueryString(listQuery));
        }

        /// <summary>
        /// Same flow as Post with the verb set to PUT: JSON body written before GetResponse, 200
        /// replies and protocol-error bodies deserialized into T, other failures returning
        /// default(T).
        /// </summary>
        private T Put<T, H>(string _sPath, H _data)
        {
            T result = default(T);

            UriBuilder builder = new UriBuilder(sDEFAULT_URL + _sPath);
            builder.Scheme = sSCHEMA;
            builder.Port = iPORT;

            string sUrl = builder.Uri.ToString();
            string sMethod = PUT;
            string sData = JsonConvert.SerializeObject(_data);

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);

                request.Timeout = iTIME_OUT;
                request.Method = sMethod;

                byte[] dataBytes = Encoding.UTF8.GetBytes(sData);
                request.ContentType = "application/json;charset=UTF-8";

                using (Stream postStream = request.GetRequestStream())
                {
                    postStream.Write(dataBytes, 0, dataBytes.Length);
                }

                using (HttpWebResponse HttpResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (HttpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = HttpResponse.GetResponseStream())
                        {
                            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
                            using (StreamReader reader = new StreamReader(stream, encode))
                            {
                                result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                            }
                        }
                    }

                }
            }
            catch (WebException webException)
            {
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    using (Stream stream = ((HttpWebResponse)webException.Response).GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// PUT without a payload; the request stream is opened and closed with zero bytes so the
        /// request goes out with an empty body, and the reply is handled as in Post.
        /// </summary>
        private T Put<T>(string _sPath)
        {
            T result = default(T);

            UriBuilder builder = new UriBuilder(sDEFAULT_URL + _sPath);
            builder.Scheme = sSCHEMA;
            builder.Port = iPORT;

            string sUrl = builder.Uri.ToString();
            string sMethod = PUT;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);

                request.Timeout = iTIME_OUT;
                request.Method = sMethod;
                request.ContentType = "application/json;charset=UTF-8";

                //body가 없어도 지우면 안됨
                byte[] dataBytes = new byte[0];
                using (Stream postStream = request.GetRequestStream())
                {
                    postStream.Write(dataBytes, 0, dataBytes.Length);
                }

                using (HttpWebResponse HttpResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (HttpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = HttpResponse.GetResponseStream())
                        {
                            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
                            using (StreamReader reader = new StreamReader(stream, encode))
                            {
                                result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                            }
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    using (Stream stream = ((HttpWebResponse)webException.Response).GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// HTTP DELETE counterpart of Get: query on the URL, no body, same reply handling and
        /// default(T) outcomes.
        /// </summary>
        private T Delete<T>(string _sPath, string _sQuery = "")
        {
            T result = default(T);

            UriBuilder builder = new UriBuilder(sDEFAULT_URL + _sPath);
            builder.Scheme = sSCHEMA;
            builder.Port = iPORT;
            builder.Query = _sQuery;

            string sUrl = builder.Uri.ToString();
            if (_sQuery.Length > 0)
            {
                builder.Query.ToString().Remove(0, 1);
            }

            string sMethod = DELETE;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);

                request.Timeout = iTIME_OUT;
                request.Method = sMethod;
                request.ContentType = "application/json;charset=UTF-8";

                using (HttpWebResponse HttpResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (HttpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = HttpResponse.GetResponseStream())
                        {
                            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
                            using (StreamReader reader = new StreamReader(stream, encode))
                            {
                                result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                            }
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    using (Stream stream = ((HttpWebResponse)webException.Response).GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            result = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), jsonSerializerSetting);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the query from the list and delegates to the string overload.
        /// </summary>
        private T Delete<T>(string _sPath, List<KeyValuePair<string, string>> listQuery)
        {
            return Delete<T>(_sPath, CreateQueryString(listQuery));
        }
        #endregion
        #endregion

        #region 출고지 조회
        /// <summary>
        ///  출고지조회 API
        ///  팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        ///  https://docs.coupangcorp.com/reference/getingboundshippingplaces-copy-copy-copy-copy-copy
        /// </summary>
        /// <param name="_sPlaceNames">출고지명</param>
        /// <returns></returns>
        private GetCoupangOutboundPlacesResponse SearchOutboundPlacesApi(string _sPlaceNames)
        {
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            // Query by outbound place name; this and the two overloads below differ only in which
            // query keys they send before delegating to the list overload.
            listQuery.Add(new KeyValuePair<string, string>("placeNames", _sPlaceNames));

            return SearchOutboundPlacesApi(listQuery);
        }

        /// <summary>
        ///  출고지조회 API
        ///  팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        ///  https://docs.coupangcorp.com/reference/getingboundshippingplaces-copy-copy-copy-copy-copy
        /// </summary>
        /// <param name="_lPlaceCodes">출고지코드</param>
        /// <returns></returns>
        private GetCoupangOutboundPlacesResponse SearchOutboundPlacesApi(long _lPlaceCodes)
        {
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            // A single numeric place code is sent as its decimal text.
            listQuery.Add(new KeyValuePair<string, string>("placeCodes", _lPlaceCodes.ToString()));

            return SearchOutboundPlacesApi(listQuery);
        }

        /// <summary>
        ///  출고지조회 API
        ///  팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        ///  https://docs.coupangcorp.com/reference/getingboundshippingplaces-copy-copy-copy-copy-copy
        /// </summary>
        /// <param name="_iPageNum">페이지 넘버</param>
        /// <param name="_iPageSize">페이지 사이즈</param>
        /// <returns></returns>
        private GetCoupangOutboundPlacesResponse SearchOutboundPlacesApi(int _iPageNum, int _iPageSize)
        {
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            // Page number and page size are always both sent, whatever their values.
            listQuery.Add(new KeyValuePair<string, string>("pageNum", _iPageNum.ToString()));
            listQuery.Add(new KeyValuePair<string, string>("pageSize", _iPageSize.ToString()));

            return SearchOutboundPlacesApi(listQuery);
        }

        /// <summary>
        /// Wraps the query in a GET envelope for the outbound-place path and posts it to
        /// sDEFAULT_PATH. The response type derives from CoupangApiBaseResponse, so its isSuccess
        /// depends only on errorCode being empty.
        /// </summary>
        private GetCoupangOutboundPlacesResponse SearchOutboundPlacesApi(List<KeyValuePair<string, string>> _listQuery)
        {
            CoupangApiBaseRequestDataWithQuery req = CreateCoupangApiBaseData(sGetOutboundPlacePath, GET, CreateQueryString(_listQuery));

            // Like every Coupang call in this class, the request goes to the single sDEFAULT_PATH
            // endpoint; the actual Coupang path and verb travel inside req.
            GetCoupangOutboundPlacesResponse result = Post<GetCoupangOutboundPlacesResponse, CoupangApiBaseRequestDataWithQuery>(sDEFAULT_PATH, req);
            // A null result means no usable reply, either a non-200 status without exception or a
            // network failure; it is replaced by a response whose errorCode is 400 so callers see
            // isSuccess false. Every *Api method below repeats this pattern.
            if (result == null)
            {
                result = new GetCoupangOutboundPlacesResponse();
                result.SetUnkonwnError();
            }
            return result;
        }
        #endregion

        #region 상품 조회
        /// <summary>
        /// 상품 조회(Daily Pagination)
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products-1
        /// </summary>
        /// <param name="_sNextToken">다음 페이지 토큰</param>
        /// <param name="_iMaxPerPage">페이지당 노출 갯수</param>
        /// <param name="_lSellerProductId"> 등록(노출) 상품 ID</param>
        /// <param name="_sSellerProductName"> 업체상품명</param>
        /// <param name="_sStatus"> 상품상태</param>
        /// <param name="_sManufacture"> 제조사(Manufacturer)</param>
        /// <param name="_sCreatedAt"> 상품 등록일</param>
        /// <returns></returns>
        private GetCoupangSearchProductsPaginationResponse SearchProductsApi(
            string _sNextToken = "",
            int _iMaxPerPage = 10,
            long _lSellerProductId = -1L,
            string _sSellerProductName = "",
            string _sStatus = "",
            string _sManufacture = "",
            string _sCreatedAt = ""
        )
        {
            // Searches seller products page by page. vendorId is always sent first; each optional
            // filter is added only when it differs from its parameter default, so passing the
            // default value is the same as leaving the filter out.
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            listQuery.Add(new KeyValuePair<string, string>("vendorId", sVendorId));

            //optional query
            if (_sNextToken.Length > 0)
            {
                listQuery.Add(new KeyValuePair<string, string>("nextToken", _sNextToken));
            }
            // 10 acts as the unset value: maxPerPage is sent only for other values, such as the
            // 100 that ProdSearch passes.
            if (_iMaxPerPage != 10)
            {
                listQuery.Add(new KeyValuePair<string, string>("maxPerPage", _iMaxPerPage.ToString()));
            }
            // -1 means no seller product ID filter.
            if (_lSellerProductId != -1L)
            {
                listQuery.Add(new KeyValuePair<string, string>("sellerProductId", _lSellerProductId.ToString()));
            }
            if (_sSellerProductName.Length > 0)
            {
                listQuery.Add(new KeyValuePair<string, string>("sellerProductName", _sSellerProductName));
            }
            if (_sStatus.Length > 0)
            {
                listQuery.Add(new KeyValuePair<string, string>("status", _sStatus));
            }
            if (_sManufacture.Length > 0)
            {
                listQuery.Add(new KeyValuePair<string, string>("manufacture", _sManufacture));
            }
            if (_sCreatedAt.Length > 0)
            {
                listQuery.Add(new KeyValuePair<string, string>("createdAt", _sCreatedAt));
            }

            CoupangApiBaseRequestDataWithQuery req = CreateCoupangApiBaseData(sGetSearchProductsPaginationPath, GET, CreateQueryString(listQuery));

            // CoupangApiBaseResponse2 requires code SUCCESS or 200 together with an empty
            // errorCode, so a reply that carries no code counts as a failure.
            GetCoupangSearchProductsPaginationResponse result = Post<GetCoupangSearchProductsPaginationResponse, CoupangApiBaseRequestDataWithQuery>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new GetCoupangSearchProductsPaginationResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// Public paged product search: loads credentials when needed, asks for 100 products per
        /// page and returns them as a table with CoupangSearchProduct columns, handing back the
        /// token for the next page through _sNewNextToken. Pass the returned token in as
        /// _sNextToken to continue; an empty token asks for the first page.
        /// </summary>
        public DataTable ProdSearch(
            MjLib.DB.Database _db,
            bool _bAuthYn,
            int _iSiteKeyCode,
            out string _sNewNextToken,
            long _lSellerProductId = -1L,
            string _sSellerProductName = "",
            string _sStatus = "",
            string _sManufacture = "",
            string _sCreatedAt = "",
            string _sNextToken = ""
        )
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                // Credentials are reloaded when the caller forces it with _bAuthYn or when the
                // site key differs from the one currently loaded; otherwise the cached keys are
                // reused. Every public entry point below applies this same check before calling
                // its *Api method.
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            // Sent as maxPerPage because it differs from the default of 10 in SearchProductsApi.
            int iMaxPerPage = 100;

            //상품조회 API
            GetCoupangSearchProductsPaginationResponse result = SearchProductsApi(_sNextToken, iMaxPerPage, _lSellerProductId, _sSellerProductName, _sStatus, _sManufacture, _sCreatedAt);
            if (!result.isSuccess)
            {
                // Failures surface as exceptions carrying the API's message; for a null reply that
                // is the unknown-error text set by SetUnkonwnError.
                throw new Exception(result.message);
            }

            // Set only on success; when an exception is thrown above, the caller receives no
            // token.
            _sNewNextToken = result.nextToken;

            // One row per product, in the order the API returned them.
            return ConvertToDataTable<CoupangSearchProduct>(result.data);
        }


        /// <summary>
        /// 업체상품 조회
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products
        /// </summary>
        /// <param name="_dtCreatedAtFrom">조회 시작 일시</param>
        /// <param name="_dtCreatedAtTo">조회 종료 일시</param>
        /// <returns></returns>
        private GetCoupangSearchProductsTimeResponse SearchProductsApi(DateTime _dtCreatedAtFrom, DateTime _dtCreatedAtTo)
        {
            // Formats both DateTime bounds with sDATE_FORMAT_1 and delegates to the string
            // overload.
            return SearchProductsApi(_dtCreatedAtFrom.ToString(sDATE_FORMAT_1), _dtCreatedAtTo.ToString(sDATE_FORMAT_1));
        }

        /// <summary>
        /// 업체상품 조회
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products
        /// </summary>
        /// <param name="_sCreatedAtFrom">조회 시작 일시</param>
        /// <param name="_sCreatedAtTo">조회 종료 일시</param>
        /// <returns></returns>
        private GetCoupangSearchProductsTimeResponse SearchProductsApi(string _sCreatedAtFrom, string _sCreatedAtTo)
        {
            // Time-frame search: vendorId and both creation-time bounds are always sent, with no
            // paging parameters.
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            listQuery.Add(new KeyValuePair<string, string>("vendorId", sVendorId));
            listQuery.Add(new KeyValuePair<string, string>("createdAtFrom", _sCreatedAtFrom));
            listQuery.Add(new KeyValuePair<string, string>("createdAtTo", _sCreatedAtTo));

            CoupangApiBaseRequestDataWithQuery req = CreateCoupangApiBaseData(sGetSearchProductsTimePath, GET, CreateQueryString(listQuery));

            GetCoupangSearchProductsTimeResponse result = Post<GetCoupangSearchProductsTimeResponse, CoupangApiBaseRequestDataWithQuery>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new GetCoupangSearchProductsTimeResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 업체상품 조회
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_dtCreatedAtFrom">조회 시작 일시</param>
        /// <param name="_dtCreatedAtTo">조회 종료 일시</param>
        /// <param name="_bAuthYn">업체 API정보 신규 조회 여부</param>
        /// <returns></returns>
        private DataTable SearchProducts(MjLib.DB.Database _db, int _iSiteKey, DateTime _dtCreatedAtFrom, DateTime _dtCreatedAtTo, bool _bAuthYn = false)
        {
            // Formats the DateTime bounds with sDATE_FORMAT_1, then runs the string overload.
            return SearchProducts(_db, _iSiteKey, _dtCreatedAtFrom.ToString(sDATE_FORMAT_1), _dtCreatedAtTo.ToString(sDATE_FORMAT_1), _bAuthYn);
        }

        /// <summary>
        /// 업체상품 조회
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sCreatedAtFrom">조회 시작 일시</param>
        /// <param name="_sCreatedAtTo">조회 종료 일시</param>
        /// <param name="_bAuthYn">업체 API정보 신규 조회 여부</param>
        /// <returns></returns>
        private DataTable SearchProducts(MjLib.DB.Database _db, int _iSiteKey, string _sCreatedAtFrom, string _sCreatedAtTo, bool _bAuthYn = false)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKey)
            {
                if (!LoadAuthInfo(_db, _iSiteKey))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            //상품조회 API
            GetCoupangSearchProductsTimeResponse result = SearchProductsApi(_sCreatedAtFrom, _sCreatedAtTo);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // Returns a table with the same CoupangSearchProduct columns as ProdSearch.
            return ConvertToDataTable<CoupangSearchProduct>(result.data);
        }

        /// <summary>
        /// 상품 조회
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products-copy-index-2
        /// </summary>
        /// <param name="_lSellerProductId">등록상품ID</param>
        /// <returns></returns>
        private GetCoupangProductDetailResponse GetProductDetailApi(long _lSellerProductId)
        {
            // The long product ID is formatted into the path, so no query is needed.
            string sPath = string.Format(sGetProductDetailPath, _lSellerProductId);
            CoupangApiBaseRequestData req = CreateCoupangApiBaseData(sPath, GET);

            // Unlike the search replies, data here is a single CoupangProductDetail rather than an
            // array.
            GetCoupangProductDetailResponse result = Post<GetCoupangProductDetailResponse, CoupangApiBaseRequestData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new GetCoupangProductDetailResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 상품 조회
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products-copy-index-2
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn">업체 API정보 신규 조회 여부</param>
        /// <param name="_iSiteKeyCode">사이트 키 코드</param>
        /// <param name="_sProdId">등록상품ID</param>
        /// <returns></returns>
        public DataTable GetProdDetail(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string _sProdId)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            //상품조회 API
            GetCoupangProductDetailResponse result = GetProductDetailApi(long.Parse(_sProdId));
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // _sProdId went through long.Parse above, so a non-numeric ID already threw
            // FormatException. The single detail object is wrapped in a one-element array so
            // ConvertToDataTable yields exactly one row; its items cell keeps the
            // CoupangProductDetailItem[] reference that IsProductMapping, UpdateProdQty and
            // GetProdOptions read back.
            DataTable dtResult = ConvertToDataTable<CoupangProductDetail>(new CoupangProductDetail[] { result.data });
            //상품코드, 상품명, 옵션코드, 옵션명 고유번호 추가
            dtResult.Columns.Add(new DataColumn("o_pcode", typeof(string)));
            // o_pcode, o_pname, o_opcode and o_opname are the uniform product and option code/name
            // columns; at product level only the first two are filled, from sellerProductId and
            // sellerProductName, while the option pair stays DBNull until GetProdOptions fills it
            // per item.
            dtResult.Columns.Add(new DataColumn("o_pname", typeof(string)));
            dtResult.Columns.Add(new DataColumn("o_opcode", typeof(string)));
            dtResult.Columns.Add(new DataColumn("o_opname", typeof(string)));
            // sellerProductId is a long; the string column stores its text form.
            dtResult.Rows[0]["o_pcode"] = dtResult.Rows[0]["sellerProductId"];
            dtResult.Rows[0]["o_pname"] = dtResult.Rows[0]["sellerProductName"];

            return dtResult;
        }

        /// <summary>
        /// 상품조회후 상품 매핑여부 확인 후 매핑정보 리턴
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_sProdId"></param>
        /// <param name="_sProdOptionId"></param>
        /// <param name="_sMappingMsg"></param>
        /// <returns></returns>
        public bool IsProductMapping(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string _sProdId, string _sProdOptionId, out string _sMappingMsg)
        {
            // Checks whether the market product has rows in om_prod_sync for this site key and
            // compares that with the live option list. Returns false with 미매핑 when no sync rows
            // exist or anything fails; otherwise returns true with 매핑완료 for a single-option
            // product, or with a synced-rows / live-options count for a multi-option one.
            long lProdId;
            long lProdOptionId;

            //모든 상품 옵션을 가져온다
            string sSql = "SELECT *";
            sSql += " FROM om_prod_sync";
            sSql += " WHERE om_key = " + _iSiteKeyCode.ToString();
            // A product ID that does not parse as long becomes the SQL literal NULL, and a
            // comparison with NULL matches no row, so the method ends with 미매핑. Example: abc gives
            // ... AND om_pcode = NULL.
            sSql += " AND om_pcode = " + (long.TryParse(_sProdId, out lProdId) ? lProdId.ToString() : "NULL");
            // The option filter is added only for a non-blank option ID, narrowing the row count
            // used in the message below to that option.
            if (!string.IsNullOrWhiteSpace(_sProdOptionId))
            {
                sSql += " AND om_opcode = " + (long.TryParse(_sProdOptionId, out lProdOptionId) ? lProdOptionId.ToString() : "NULL");
            }

            // An empty or null result means nothing is synced, and no API call is made.
            DataTable dt = _db.GetDataTable(sSql, true, false);
            if (dt == null || dt.Rows.Count == 0)
            {
                _sMappingMsg = "미매핑";
                return false;
            }

            try
            {
                // Fetches the live product detail, which loads credentials when needed and calls
                // the API; any exception from it, including the authentication failure, lands in
                // the catch and is reported as 미매핑.
                DataTable dtProdOption = GetProdDetail(_db, _bAuthYn, _iSiteKeyCode, _sProdId);
                CoupangProductDetailItem[] coupangProductDetailItems;
                // A missing items array makes the as-cast yield null, and the Length check below
                // then throws into the same catch.
                coupangProductDetailItems = dtProdOption.Rows[0]["items"] as CoupangProductDetailItem[];

                if (dtProdOption == null || coupangProductDetailItems.Length == 0)
                {
                    _sMappingMsg = "미매핑";
                    return false;
                }

                //옵션을 하나만 가졌을경우는 상품인정보가 곧 옵션 정보
                if (coupangProductDetailItems.Length == 1)
                {
                    // With one option the product itself is the option, so any sync row counts as
                    // fully mapped.
                    _sMappingMsg = "매핑완료";
                }
                else //옵션을 2개 이상 가졌을경우는 옵션정보 하나하나에 판매처 ID를 매핑 시켜야함
                {
                    // Example: 2 sync rows for a product with 3 live options give 2 / 3. The
                    // method still returns true here, so a caller has to read the message to tell
                    // a partial mapping from a complete one.
                    _sMappingMsg = string.Format("{0} / {1}", dt.Rows.Count, coupangProductDetailItems.Length);
                }
            }
            catch
            {
                // Any failure in the detail fetch or in reading its items is reported the same way
                // as no mapping.
                _sMappingMsg = "미매핑";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 상품매핑전 sync 정보 가져오기
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <returns></returns>
        public DataTable GetMappingDataSync(MjLib.DB.Database _db, int _iSiteKeyCode)
        {
            // Loads every om_prod_sync row for one site key, intended as the _mappingDatas
            // argument of the bulk IsProductMapping overload so the database is read once instead
            // of per product.
            string sSql = "SELECT *";
            sSql += " FROM om_prod_sync";
            sSql += " WHERE om_key = " + _iSiteKeyCode.ToString();

            return _db.GetDataTable(sSql, true, false);
        }

        /// <summary>
        /// 상품매핑전 link 정보 가져오기
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iSiteOmCode"></param>
        /// <returns></returns>
        public DataTable GetMappingDataLink(MjLib.DB.Database _db, int _iSiteOmCode)
        {
            // Loads every om_prod_link row whose om_key equals the given code.
            string sSql = "SELECT *";
            sSql += " FROM om_prod_link";
            sSql += " WHERE om_key = " + _iSiteOmCode.ToString();

            return _db.GetDataTable(sSql, true, false);
        }

        /// <summary>
        /// 대량 상품매핑 체크
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_mappingDatas"></param>
        /// <param name="_omPcode"></param>
        /// <param name="_sMappingMsg"></param>
        /// <returns></returns>
        public bool IsProductMapping(MjLib.DB.Database _db, int _iSiteKeyCode, DataTable _mappingDatas, string _omPcode, out string _sMappingMsg)
        {
            // In-memory filter over a table such as GetMappingDataSync's. Single quotes are
            // doubled so the value cannot end the Select literal, e.g. A'B becomes 'A''B'; a null
            // product code becomes an empty literal.
            DataRow[] drs = _mappingDatas.Select("om_pcode = '" + (_omPcode ?? "").Replace("'", "''") + "'");
            if (drs == null || drs.Length == 0)
            {
                _sMappingMsg = "미매핑";
                return false;
            }

            try
            {
                // Passes _bAuthYn false, so the loaded credentials are reused unless _iSiteKeyCode
                // differs from the cached one; one detail request is still made per product
                // checked.
                DataTable dtProdOption = GetProdDetail(_db, false, _iSiteKeyCode, _omPcode);
                CoupangProductDetailItem[] coupangProductDetailItems;
                coupangProductDetailItems = dtProdOption.Rows[0]["items"] as CoupangProductDetailItem[];

                if (dtProdOption == null || coupangProductDetailItems.Length == 0)
                {
                    _sMappingMsg = "미매핑";
                    return false;
                }

                //옵션을 하나만 가졌을경우는 상품인정보가 곧 옵션 정보
                if (coupangProductDetailItems.Length == 1)
                {
                    _sMappingMsg = "매핑완료";
                }
                else //옵션을 2개 이상 가졌을경우는 옵션정보 하나하나에 판매처 ID를 매핑 시켜야함
                {
                    // Counts matching rows of the in-memory table instead of the result of a
                    // database query; otherwise the outcomes follow the same rules as the first
                    // overload.
                    _sMappingMsg = string.Format("{0} / {1}", drs.Length, coupangProductDetailItems.Length);
                }
            }
            catch
            {
                _sMappingMsg = "미매핑";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 상품조회후 상품 옵션 매핑여부 확인
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_sProdId"></param>
        /// <param name="_sProdOptionId"></param>
        /// <returns></returns>
        public bool IsProductMapping(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string _sProdId, string _sProdOptionId)
        {
            // Database-only check with no API call: true when at least one om_prod_sync row
            // matches the site key, the product and, when given, the option. IDs that do not parse
            // become NULL and match nothing, as in the first overload.
            long lProdId;
            long lProdOptionId;

            string sSql = "SELECT *";
            sSql += " FROM om_prod_sync";
            sSql += " WHERE om_key = " + _iSiteKeyCode.ToString();
            sSql += " AND om_pcode = " + (long.TryParse(_sProdId, out lProdId) ? lProdId.ToString() : "NULL");

            if (!string.IsNullOrWhiteSpace(_sProdOptionId))
            {
                sSql += " AND om_opcode = " + (long.TryParse(_sProdOptionId, out lProdOptionId) ? lProdOptionId.ToString() : "NULL");
            }

            DataTable dt = _db.GetDataTable(sSql, true, false);
            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 상품조회후 상품 옵션 매핑여부 확인
        /// </summary>
        /// <param name="_mappingTable"></param>
        /// <param name="_sProdId"></param>
        /// <param name="_sProdOptionId"></param>
        /// <returns></returns>
        public bool IsProductMapping(DataTable _mappingTable, string _sProdId, string _sProdOptionId)
        {
            // Both codes are compared as quoted literals with single quotes doubled, and a null
            // code is turned into an empty literal; true when at least one row matches both.
            DataRow[] drs = _mappingTable.Select("om_pcode = '" + (_sProdId ?? "").Replace("'", "''") + "' AND om_opcode = '" + (_sProdOptionId ?? "").Replace("'", "''") + "'");
            if (drs == null || drs.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 상품조회후 옵션목록 가져오기
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn">업체 API정보 신규 조회 여부</param>
        /// <param name="_iSiteKeyCode">사이트 키 코드</param>
        /// <param name="_sProdId">판매처 상품 ID</param>
        /// <returns></returns>
        public DataTable GetProdOptions(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string _sProdId)
        {
            // Expands the product's live options into one row per CoupangProductDetailItem and
            // adds the common o_* columns. Example: product 100 named P with items 7001 Red and
            // 7002 Blue gives two rows, both with o_pcode 100 and o_pname P, and with o_opcode
            // 7001 and 7002 and o_opname Red and Blue.
            DataTable dtProduct = GetProdDetail(_db, _bAuthYn, _iSiteKeyCode, _sProdId);

            CoupangProductDetailItem[] coupangProductDetailItems;
            // Row 0 is the only row GetProdDetail produces.
            coupangProductDetailItems = dtProduct.Rows[0]["items"] as CoupangProductDetailItem[];
            DataTable dtOptions = ConvertToDataTable<CoupangProductDetailItem>(coupangProductDetailItems);
            //상품코드, 상품명, 옵션코드, 옵션명 고유번호 추가
            dtOptions.Columns.Add(new DataColumn("o_pcode", typeof(string)));
            dtOptions.Columns.Add(new DataColumn("o_pname", typeof(string)));
            dtOptions.Columns.Add(new DataColumn("o_opcode", typeof(string)));
            dtOptions.Columns.Add(new DataColumn("o_opname", typeof(string)));
            for (int i = 0; i < dtOptions.Rows.Count; i++)
            {
                dtOptions.Rows[i]["o_pcode"] = dtProduct.Rows[0]["o_pcode"];
                dtOptions.Rows[i]["o_pname"] = dtProduct.Rows[0]["o_pname"];
                // Option code and name come from each item's vendorItemId and itemName;
                // vendorItemId is the ID the stock update path expects.
                dtOptions.Rows[i]["o_opcode"] = dtOptions.Rows[i]["vendorItemId"];
                dtOptions.Rows[i]["o_opname"] = dtOptions.Rows[i]["itemName"];
            }

            return dtOptions;
        }

        /// <summary>
        /// 상품조회후 옵션목록 가져오기
        /// </summary>
        /// <param name="_nRow">매핑할 상품 RowData</param>
        /// <returns></returns>
        public DataTable GetProdOptions(DataRow _nRow)
        {
            // Same expansion without an API call, for a row already produced by GetProdDetail; the
            // row must carry the items, o_pcode and o_pname columns.
            CoupangProductDetailItem[] coupangProductDetailItems;
            coupangProductDetailItems = _nRow["items"] as CoupangProductDetailItem[];
            DataTable dtOptions = ConvertToDataTable<CoupangProductDetailItem>(coupangProductDetailItems);
            //상품코드, 상품명, 옵션코드, 옵션명 고유번호 추가
            dtOptions.Columns.Add(new DataColumn("o_pcode", typeof(string)));
            dtOptions.Columns.Add(new DataColumn("o_pname", typeof(string)));
            dtOptions.Columns.Add(new DataColumn("o_opcode", typeof(string)));
            dtOptions.Columns.Add(new DataColumn("o_opname", typeof(string)));
            for (int i = 0; i < dtOptions.Rows.Count; i++)
            {
                dtOptions.Rows[i]["o_pcode"] = _nRow["o_pcode"];
                dtOptions.Rows[i]["o_pname"] = _nRow["o_pname"];
                dtOptions.Rows[i]["o_opcode"] = dtOptions.Rows[i]["vendorItemId"];
                dtOptions.Rows[i]["o_opname"] = dtOptions.Rows[i]["itemName"];
            }

            return dtOptions;
        }

        /// <summary>
        /// 업체상품옵션 재고 변경
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/seller-products-check-3
        /// </summary>
        /// <param name="_sVendorItemId"></param>
        /// <param name="_iQty"></param>
        /// <returns></returns>
        private CoupangApiBaseResponse2 UpdateProdQtyApi(string _sVendorItemId, double _iQty)
        {
            // Example: vendor item 7001 and quantity 5 give .../vendor-items/7001/quantities/5.
            // The double goes through string.Format, so a value like 5.5 is written with the
            // current culture's decimal separator.
            string sPath = string.Format(sUpdateProdQtyPath, _sVendorItemId, _iQty);

            // PUT envelope without query or payload; the quantity travels entirely in the path.
            CoupangApiBaseRequestData req = CreateCoupangApiBaseData(sPath, PUT);

            // Sent through Post like every other call; PUT is only the Coupang-side verb in the
            // envelope.
            CoupangApiBaseResponse2 result = Post<CoupangApiBaseResponse2, CoupangApiBaseRequestData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangApiBaseResponse2();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 업체상품옵션 재고 변경
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_sPcode"></param>
        /// <param name="_dQty"></param>
        /// <returns></returns>
        public bool UpdateProdQty(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string _sPcode, double _dQty, bool _bMsgYn = false)
        {
            // Configuration switch: when 쿠팡상품재고연동 reads exactly False, in bool.ToString form and
            // case-sensitive, stock sync is off and the method reports success without any
            // request.
            if (J3Main.GVar.ConfigDB.GetValue("쿠팡상품재고연동", true.ToString()) == false.ToString())
            {
                return true;
            }

            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            long lPcode;

            //모든 상품 옵션을 가져온다
            string sSql = "SELECT *";
            sSql += " FROM om_prod_sync";
            sSql += " WHERE om_key = " + _iSiteKeyCode.ToString();
            // Matches on pcode, the internal product code, rather than om_pcode, and every
            // matching mapping row is processed below. A non-numeric _sPcode becomes NULL and
            // matches nothing.
            sSql += " AND pcode = " + (long.TryParse(_sPcode, out lPcode) ? lPcode.ToString() : "NULL");

            DataTable dt = _db.GetDataTable(sSql, true, false);
            if (dt == null || dt.Rows.Count == 0)
            {
                if (_bMsgYn)
                {
                    // Shown only when the caller asked for messages; either way the method returns
                    // false.
                    System.Windows.MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인");
                }
                return false;
            }
            else
            {
                // Processes mapping rows in order and stops at the first failure: an exception on
                // any row shows its message when _bMsgYn is set and returns false, leaving the
                // remaining rows unprocessed.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow nRow = dt.Rows[i];
                    try
                    {
                        //상품 옵션을 가져옴
                        DataTable dtProdOption = GetProdOptions(_db, _bAuthYn, _iSiteKeyCode, nRow["om_pcode"].ToString());
                        // GetProdOptions runs for every row, so each mapping costs a
                        // product-detail request before the stock request; with _bAuthYn true the
                        // credentials are also reloaded from the database for every row.
                        if (dtProdOption == null || dtProdOption.Rows.Count == 0)
                        {
                            continue;
                        }

                        //해당 옵션배열에 업체 옵션 코드가 존재하는가?
                        if (dtProdOption.Select(string.Format("o_opcode = {0}", nRow["om_opcode"])).Length != 1)
                        {
                            // The mapped option must appear exactly once among the live options,
                            // compared on o_opcode; otherwise this row is skipped without a
                            // message and the loop moves on.
                            continue;
                        }

                        //재고변경
                        string sVendorItemId = nRow["om_opcode"].ToString();
                        // The om_opcode text is used as the vendor item ID in the stock path.
                        CoupangApiBaseResponse2 result = UpdateProdQtyApi(sVendorItemId, _dQty);

                        if (result.isSuccess)
                        {
                            if (_bMsgYn)
                            {
                                //성공 처리
                                System.Windows.MessageBox.Show(string.Format("{0} - {1} 재고변경에 성공하였습니다.", nRow["om_pname"], nRow["om_opname"]), Properties.Resources.Str01055);
                            }
                        }
                        else
                        {
                            // Turning an API failure into an exception routes it through the catch
                            // below, which handles the message and the early return.
                            throw new Exception(result.message);
                        }

                    }
                    catch (Exception ex)
                    {
                        if (_bMsgYn)
                        {
                            System.Windows.MessageBox.Show(ex.Message, Properties.Resources.Str01055);
                        }

                        return false;
                    }
                }
            }

            // Reached when every mapping row was updated or skipped; skipped rows do not change
            // the result to false.
            return true;
        }
        #endregion

        #region 발주서 정보 관련
        /// <summary>
        /// 발주서 정보 검색 API
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/ordersheets-getall
        /// </summary>
        /// <param name="_sCreatedAtFrom">검색 시작일 yyyy-MM-dd</param>
        /// <param name="_sCreatedAtTo">검색 종료일 yyyy-MM-dd</param>
        /// <param name="_sStatus">발주서 상태</param>
        /// <param name="_sNextToken">다음 페이지 토큰</param>
        /// <param name="_iMaxPerPage">페이지당 최대 검색 개수</param>
        /// <param name="_sSearchType">검색 유형</param>
        /// <returns></returns>
        private GetCoupangOrderSheetsResponse GetOrderSheetsApi(string _sCreatedAtFrom, string _sCreatedAtTo, string _sStatus, string _sNextToken = "", int _iMaxPerPage = 50, string _sSearchType = "")
        {
            // Rejects empty required arguments with a message before any request is built; all
            // three must be non-null strings.
            if (_sCreatedAtFrom.Length == 0)
            {
                throw new Exception("검색 시작일을 넣어주세요.");
            }

            if (_sCreatedAtTo.Length == 0)
            {
                throw new Exception("검색 종료일을 넣어주세요.");
            }

            if (_sStatus.Length == 0)
            {
                throw new Exception("발주서 상태를 넣어주세요.");
            }

            //url 조합
            string sPath = string.Format(sOrdersheetsPath, sVendorId);

            //gET 호출
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            // Required query keys first; the optional ones are appended only when they differ from
            // their defaults.
            listQuery.Add(new KeyValuePair<string, string>("createdAtFrom", _sCreatedAtFrom));
            listQuery.Add(new KeyValuePair<string, string>("createdAtTo", _sCreatedAtTo));
            listQuery.Add(new KeyValuePair<string, string>("status", _sStatus));

            //optional param
            if (_sNextToken.Length > 0)
            {
                listQuery.Add(new KeyValuePair<string, string>("nextToken", _sNextToken));
            }
            // 50 acts as the unset value: maxPerPage is only sent for other values.
            if (_iMaxPerPage != 50)
            {
                listQuery.Add(new KeyValuePair<string, string>("maxPerPage", _iMaxPerPage.ToString()));
            }
            if (_sSearchType.Length > 0)
            {
                listQuery.Add(new KeyValuePair<string, string>("searchType", _sSearchType));
            }
            
            // GET envelope for the vendor's ordersheets path carrying the URL-encoded query.
            CoupangApiBaseRequestDataWithQuery req = CreateCoupangApiBaseData(sPath, GET, CreateQueryString(listQuery));

            GetCoupangOrderSheetsResponse result = Post<GetCoupangOrderSheetsResponse, CoupangApiBaseRequestDataWithQuery>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new GetCoupangOrderSheetsResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 발주서 정보 검색(여러건)
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/ordersheets-getall
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn">판매처 API 재조회여부</param>
        /// <param name="_iSiteKeyCode">사이트 키 코드</param>
        /// <param name="_sCreateAtFrom">검색 시작일 yyyy-MM-dd</param>
        /// <param name="_sCreateAtTo">검색 종료일 yyyy-MM-dd</param>
        /// <param name="_sStatus">발주서 상태</param>
        /// <param name="_sNextToken">다음 페이지 토큰</param>
        /// <param name="_sNewNextToken">새 다음 페이지 토큰</param>
        /// <returns></returns>
        public DataTable OrderSheetsSearch(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode
            , string _sCreateAtFrom, string _sCreateAtTo, string _sStatus, string _sNextToken, out string _sNewNextToken)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            // Matches the default in GetOrderSheetsApi, so no maxPerPage key is sent.
            int iMaxPerPage = 50;
            //searchType 정보를 쿼리스트링에 넣지 않아 기본값으로 조회한다.
            string sSearchType = "";//수령자기준, CoupangShip
            DataTable dtResult = null;

            GetCoupangOrderSheetsResponse result = GetOrderSheetsApi(_sCreateAtFrom, _sCreateAtTo, _sStatus, _sNextToken, iMaxPerPage, sSearchType);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // The token is handed back before conversion so the caller can page on; pass it in as
            // _sNextToken for the following page.
            _sNewNextToken = result.nextToken;

            // One row per order sheet; the item array, orderer, receiver and oversea shipping info
            // stay as object cells until SetOrderSheetsData flattens them into the columns added
            // next.
            dtResult = ConvertToDataTable<CoupangOrderSheet>(result.data);
            // The extra columns must exist before SetOrderSheetsData writes into them.
            AddColumnsOrderSheet(dtResult);
            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                DataRow mRow = dtResult.Rows[i];
                // Items are converted to a table of their own only so SetOrderSheetsData can total
                // them by column name.
                CoupangOrderItem[] cois = mRow["orderItems"] as CoupangOrderItem[];
                DataTable dtItems = ConvertToDataTable<CoupangOrderItem>(cois);

                SetOrderSheetsData(mRow, dtItems);
            }

            return dtResult;
        }

        //발주서 조회 테이블에 컬럼추가
        private void AddColumnsOrderSheet(DataTable _dtTable)
        {
            // Adds the flattened orderer, receiver, oversea, shipment company, item summary and
            // detail columns. The names must not clash with CoupangOrderSheet's own properties,
            // because Columns.Add throws DuplicateNameException for an existing name;
            // sellerProductId, for instance, exists only on CoupangOrderItem.
            _dtTable.Columns.Add("ordererName", typeof(string));
            _dtTable.Columns.Add("ordererEmail", typeof(string));
            _dtTable.Columns.Add("ordererSafeNumber", typeof(string));
            _dtTable.Columns.Add("ordererNumber", typeof(string));

            _dtTable.Columns.Add("receiverName", typeof(string));
            _dtTable.Columns.Add("receiverSafeNumber", typeof(string));
            _dtTable.Columns.Add("receiverNumber", typeof(string));
            _dtTable.Columns.Add("receiverPostCode", typeof(string));
            _dtTable.Columns.Add("receiverAdd", typeof(string));
            _dtTable.Columns.Add("receiverAdd1", typeof(string));
            _dtTable.Columns.Add("receiverAdd2", typeof(string));

            _dtTable.Columns.Add("overseaPersonalCustomsClearanceCode", typeof(string));
            _dtTable.Columns.Add("overseaOrdererPhoneNumber", typeof(string));

            _dtTable.Columns.Add("shipmentCompanyName", typeof(string));

            _dtTable.Columns.Add("sellerProductId", typeof(long));
            _dtTable.Columns.Add("vendorItemNames", typeof(string));
            _dtTable.Columns.Add("totalOrderPrice", typeof(long));
            _dtTable.Columns.Add("totalDiscountPrice", typeof(long));
            _dtTable.Columns.Add("totalShippingCount", typeof(long));
            _dtTable.Columns.Add("totalCancelCount", typeof(long));
            _dtTable.Columns.Add("totalHoldCountForCancel", typeof(long));

            _dtTable.Columns.Add("detail_pcode", typeof(string));
            _dtTable.Columns.Add("detail_pname", typeof(string));
            _dtTable.Columns.Add("detail_pnorm", typeof(string));
            _dtTable.Columns.Add("detail_tax_type", typeof(string));
            _dtTable.Columns.Add("packqty", typeof(string));
            _dtTable.Columns.Add("bowlpackqty", typeof(string));
        }

        //발주서 DataRow에 orderer, receiver, overseaShippingInfoDto 정보 뽑기
        private void SetOrderSheetsData(DataRow _mRow, DataTable _dtItemTable)
        {
            //발주자 정보 출력
            CoupangOrderer orderer = _mRow["orderer"] as CoupangOrderer;
            // Expects orderer, receiver and overseaShippingInfoDto to be present on every sheet;
            // each is dereferenced right after its cast.
            _mRow["ordererName"] = orderer.name;
            _mRow["ordererEmail"] = orderer.email;
            _mRow["ordererSafeNumber"] = orderer.safeNumber;
            _mRow["ordererNumber"] = orderer.ordererNumber;

            //수령자  정보 출력
            CoupangReceiver receiver = _mRow["receiver"] as CoupangReceiver;
            _mRow["receiverName"] = receiver.name;
            _mRow["receiverSafeNumber"] = receiver.safeNumber;
            _mRow["receiverNumber"] = receiver.receiverNumber;
            _mRow["receiverPostCode"] = receiver.postCode;
            // The combined address is addr1 and addr2 joined by one space; both parts are also
            // kept in their own columns.
            _mRow["receiverAdd"] = receiver.addr1 + " " + receiver.addr2;
            _mRow["receiverAdd1"] = receiver.addr1;
            _mRow["receiverAdd2"] = receiver.addr2;

            //해외 배송대행지 전용정보(해외직구상품의 배송비, 관부가세를 납부하는 개인통관고유번호와 구매자 연락처)
            CoupangOverseaShippingInfoDto osid = _mRow["overseaShippingInfoDto"] as CoupangOverseaShippingInfoDto;
            _mRow["overseaPersonalCustomsClearanceCode"] = osid.personalCustomsClearanceCode;
            _mRow["overseaOrdererPhoneNumber"] = osid.ordererPhoneNumber;

            // The totals below summarize all order items of the sheet into single columns.
            string sVendorItemName = string.Empty;
            Int64 iSellerProductId = 0;
            int iCnt = 0;

            long dTotalOrderPrice = 0;
            long dTotalDiscountPrice = 0;
            long iTotalShippingCount = 0;
            long iTotalCancelCount = 0;
            long iTotalHoldCountForCancel = 0;

            for (int i = 0; i < _dtItemTable.Rows.Count; i++)
            {
                // The display name is the first non-empty vendorItemName among the items.
                if (string.IsNullOrEmpty(sVendorItemName)) sVendorItemName = _dtItemTable.Rows[i]["vendorItemName"].ToString();
                // Overwritten for every item, so the sheet row shows the last item's
                // sellerProductId.
                iSellerProductId = GMod.ConvertToLong(_dtItemTable.Rows[i]["sellerProductId"]);
                // Prices and counts are summed across items. Example: items with orderPrice 10000
                // and 5000 and discountPrice 1000 and 0 give totalOrderPrice 15000 and
                // totalDiscountPrice 1000.
                dTotalOrderPrice = dTotalOrderPrice + GMod.ConvertToLong(_dtItemTable.Rows[i]["orderPrice"]);
                dTotalDiscountPrice = dTotalDiscountPrice + GMod.ConvertToLong(_dtItemTable.Rows[i]["discountPrice"]);
                iTotalShippingCount = iTotalShippingCount + GMod.ConvertToLong(_dtItemTable.Rows[i]["shippingCount"]);
                iTotalCancelCount = iTotalCancelCount + GMod.ConvertToLong(_dtItemTable.Rows[i]["cancelCount"]);
                iTotalHoldCountForCancel = iTotalHoldCountForCancel + GMod.ConvertToLong(_dtItemTable.Rows[i]["holdCountForCancel"]);

                iCnt++;
            }
            // Example: three items named A, B and C give A 외 2개; a single item keeps its name
            // unchanged.
            if (iCnt > 1) sVendorItemName = sVendorItemName + string.Format(" 외 {0}개", iCnt - 1);


            _mRow["sellerProductId"] = iSellerProductId;
            _mRow["vendorItemNames"] = sVendorItemName;
            _mRow["totalOrderPrice"] = dTotalOrderPrice;
            _mRow["totalDiscountPrice"] = dTotalDiscountPrice;
            _mRow["totalShippingCount"] = iTotalShippingCount;
            _mRow["totalCancelCount"] = iTotalCancelCount;
            _mRow["totalHoldCountForCancel"] = iTotalHoldCountForCancel;

            //시간필드 형태 변경
            _mRow["orderedAt"] = GMod.ConvertToDateTimeString(_mRow["orderedAt"].ToString(), "yyyy-MM-dd HH:mm");
            // orderedAt above and these three timestamps are rewritten in place with the
            // yyyy-MM-dd HH:mm pattern through GMod.ConvertToDateTimeString; the columns are
            // string-typed from the model, so they accept the new text.
            _mRow["paidAt"] = GMod.ConvertToDateTimeString(_mRow["paidAt"].ToString(), "yyyy-MM-dd HH:mm");
            _mRow["inTrasitDateTime"] = GMod.ConvertToDateTimeString(_mRow["inTrasitDateTime"].ToString(), "yyyy-MM-dd HH:mm");
            _mRow["deliveredDate"] = GMod.ConvertToDateTimeString(_mRow["deliveredDate"].ToString(), "yyyy-MM-dd HH:mm");

            // Only THIRD_PARTY shipments show the delivery company name; any other shipmentType
            // value, including null, shows 쿠팡.
            if(_mRow["shipmentType"].ToString() == "THIRD_PARTY")
            {
                _mRow["shipmentCompanyName"] = _mRow["deliveryCompanyName"];
            }
            else
            {
                _mRow["shipmentCompanyName"] = "쿠팡";
            }
        }

        /// <summary>
        /// 단건 발주서 정보 검색 API
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/ordersheets-getall-copy-copy
        /// </summary>
        /// <param name="_sOrderId">주문번호</param>
        /// <returns></returns>
        private GetCoupangOrderSheetsResponse GetOrderSheetApi(string _sOrderId)
        {
            // A null or empty order ID is rejected before any request.
            if (String.IsNullOrEmpty(_sOrderId))
            {
                throw new Exception("주문번호를 넣어주세요.");
            }

            //url 조합
            string sPath = string.Format(sOrdersheetPath, sVendorId, _sOrderId);

            // GET envelope without query; the order ID is part of the path, after the vendor ID.
            CoupangApiBaseRequestData req = CreateCoupangApiBaseData(sPath, GET);

            // The reply reuses the list response type, so data is an array even for a single
            // order.
            GetCoupangOrderSheetsResponse result = Post<GetCoupangOrderSheetsResponse, CoupangApiBaseRequestData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new GetCoupangOrderSheetsResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 단건 발주서 정보 검색
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/ordersheets-getall-copy-copy
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sOrderId">주문번호</param>
        /// <returns></returns>
        public DataTable OrderSheetSearch(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string _sOrderId)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            DataTable dtResult = null;

            // Same conversion pipeline as OrderSheetsSearch, for the sheets of one order and
            // without paging.
            GetCoupangOrderSheetsResponse result = GetOrderSheetApi(_sOrderId);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            dtResult = ConvertToDataTable<CoupangOrderSheet>(result.data);
            AddColumnsOrderSheet(dtResult);
            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                DataRow mRow = dtResult.Rows[i];
                CoupangOrderItem[] cois = mRow["orderItems"] as CoupangOrderItem[];
                DataTable dtItems = ConvertToDataTable<CoupangOrderItem>(cois);

                SetOrderSheetsData(mRow, dtItems);
            }

            return dtResult;
        }

        /// <summary>
        /// 단건 발주서 정보 검색후 상세 정보만 검색
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/ordersheets-getall-copy-copy
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sOrderId">주문번호</param>
        /// <returns></returns>
        public DataTable OrderSheetDetailSearch(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string _sOrderId)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            // Builds one row per order item across all sheets of the order, each row carrying its
            // sheet's orderer, receiver and shipment fields. Returns null when the order has no
            // sheets.
            DataTable dtResult = null;
            DataTable dtSheets = null;
            GetCoupangOrderSheetsResponse result = GetOrderSheetApi(_sOrderId);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // The sheet table is used only as a source here; unlike OrderSheetSearch it gets no
            // extra columns and no timestamp reformatting.
            dtSheets = ConvertToDataTable<CoupangOrderSheet>(result.data);
            for (int i = 0; i < dtSheets.Rows.Count; i++)
            {
                DataRow mRow = dtSheets.Rows[i];
                CoupangOrderItem[] cois = mRow["orderItems"] as CoupangOrderItem[];
                DataTable dtItems = ConvertToDataTable<CoupangOrderItem>(cois);

                // Sheet-level columns are added to each item table before copying, so every
                // per-sheet table ends up with the same schema.
                AddColumnsOrderSheetDetail(dtItems);
                SetOrderSheetDetailData(mRow, dtItems);

                if (dtResult == null)
                {
                    // The first sheet's item table becomes the result, and rows of later sheets
                    // are imported into it.
                    dtResult = dtItems;
                }
                else
                {
                    for (int j = 0; j < dtItems.Rows.Count; j++)
                    {
                        // ImportRow matches columns by name, which works because every item table
                        // was built with the same columns.
                        dtResult.ImportRow(dtItems.Rows[j]);
                    }
                }
            }

            return dtResult;
        }

        //발주서 상세정보 테이블에 컬럼추가
        private void AddColumnsOrderSheetDetail(DataTable _dtTable)
        {
            // Adds sheet-level columns to an order-item table. None of these names are
            // CoupangOrderItem properties, so Columns.Add does not collide; all are typed string,
            // so longs and booleans from the sheet are stored as their text.
            _dtTable.Columns.Add("ordererName", typeof(string));
            _dtTable.Columns.Add("ordererEmail", typeof(string));
            _dtTable.Columns.Add("ordererSafeNumber", typeof(string));
            _dtTable.Columns.Add("ordererNumber", typeof(string));

            _dtTable.Columns.Add("receiverName", typeof(string));
            _dtTable.Columns.Add("receiverSafeNumber", typeof(string));
            _dtTable.Columns.Add("receiverNumber", typeof(string));
            _dtTable.Columns.Add("receiverPostCode", typeof(string));
            _dtTable.Columns.Add("receiverAdd", typeof(string));
            _dtTable.Columns.Add("receiverAdd1", typeof(string));
            _dtTable.Columns.Add("receiverAdd2", typeof(string));

            _dtTable.Columns.Add("overseaPersonalCustomsClearanceCode", typeof(string));
            _dtTable.Columns.Add("overseaOrdererPhoneNumber", typeof(string));

            _dtTable.Columns.Add("shipmentBoxId", typeof(string));                              //배송번호(묶음배송번호)
            _dtTable.Columns.Add("orderId", typeof(string));                                    //주문번호
            _dtTable.Columns.Add("orderedAt", typeof(string));                                  //주문접수일
            _dtTable.Columns.Add("paidAt", typeof(string));                                     //결제완료일
            _dtTable.Columns.Add("status", typeof(string));                                     //발주서 상태
            _dtTable.Columns.Add("shippingPrice", typeof(string));                              //배송비 구매자 결제 금액
            _dtTable.Columns.Add("remotePrice", typeof(string));                                //도서산간 추가배송비 선결제 여부
            _dtTable.Columns.Add("remoteArea", typeof(string));                                 //도서산간 추가비용 유무(추가배송비 발생한 경우 true)
            _dtTable.Columns.Add("parcelPrintMessage", typeof(string));                         //택배사 배송메시지
            _dtTable.Columns.Add("splitShipping", typeof(string));                              //분리배송 유무
            _dtTable.Columns.Add("ableSplitShipping", typeof(string));                          //분리배송(판매자 직접 호출 사용불가)
            _dtTable.Columns.Add("deliveryCompanyName", typeof(string));                        //배송사명
            _dtTable.Columns.Add("invoiceNumber", typeof(string));                              //송장번호
            _dtTable.Columns.Add("inTrasitDateTime", typeof(string));                           //배송중 처리 일시
            _dtTable.Columns.Add("deliveredDate", typeof(string));                              //배송완료일
            _dtTable.Columns.Add("refer", typeof(string));                                      //송장 입력 수단
            
            _dtTable.Columns.Add("detail_pcode", typeof(string));
            _dtTable.Columns.Add("detail_pname", typeof(string));
            _dtTable.Columns.Add("detail_pnorm", typeof(string));
            _dtTable.Columns.Add("detail_tax_type", typeof(string));
            _dtTable.Columns.Add("packqty", typeof(string));
            _dtTable.Columns.Add("bowlpackqty", typeof(string));
        }

        //발주서 상세정보 DataRow에 orderer, receiver, overseaShippingInfoDto 정보 뽑기
        private void SetOrderSheetDetailData(DataRow _mRow, DataTable _dtTable)
        {
            // Copies the same sheet values onto every item row, so all rows of one sheet share
            // orderer, receiver and shipment data.
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                //발주자 정보 출력
                CoupangOrderer orderer = _mRow["orderer"] as CoupangOrderer;
                // orderer, receiver and overseaShippingInfoDto must be present, as in
                // SetOrderSheetsData; here the casts are repeated for each item row.
                _dtTable.Rows[i]["ordererName"] = orderer.name;
                _dtTable.Rows[i]["ordererEmail"] = orderer.email;
                _dtTable.Rows[i]["ordererSafeNumber"] = orderer.safeNumber;
                _dtTable.Rows[i]["ordererNumber"] = orderer.ordererNumber;

                //수령자  정보 출력
                CoupangReceiver receiver = _mRow["receiver"] as CoupangReceiver;
                _dtTable.Rows[i]["receiverName"] = receiver.name;
                _dtTable.Rows[i]["receiverSafeNumber"] = receiver.safeNumber;
                _dtTable.Rows[i]["receiverNumber"] = receiver.receiverNumber;
                _dtTable.Rows[i]["receiverPostCode"] = receiver.postCode;
                _dtTable.Rows[i]["receiverAdd"] = receiver.addr1 + " " + receiver.addr2;
                _dtTable.Rows[i]["receiverAdd1"] = receiver.addr1;
                _dtTable.Rows[i]["receiverAdd2"] = receiver.addr2;

                //해외 배송대행지 전용정보(해외직구상품의 배송비, 관부가세를 납부하는 개인통관고유번호와 구매자 연락처)
                CoupangOverseaShippingInfoDto osid = _mRow["overseaShippingInfoDto"] as CoupangOverseaShippingInfoDto;
                _dtTable.Rows[i]["overseaPersonalCustomsClearanceCode"] = osid.personalCustomsClearanceCode;
                _dtTable.Rows[i]["overseaOrdererPhoneNumber"] = osid.ordererPhoneNumber;

                // Unlike SetOrderSheetsData, the timestamps are copied as returned by the API,
                // without reformatting.
                _dtTable.Rows[i]["shipmentBoxId"] = _mRow["shipmentBoxId"];
                _dtTable.Rows[i]["orderId"] = _mRow["orderId"];
                _dtTable.Rows[i]["orderedAt"] = _mRow["orderedAt"];
                _dtTable.Rows[i]["paidAt"] = _mRow["paidAt"];
                _dtTable.Rows[i]["status"] = _mRow["status"];
                _dtTable.Rows[i]["shippingPrice"] = _mRow["shippingPrice"];
                _dtTable.Rows[i]["remotePrice"] = _mRow["remotePrice"];
                _dtTable.Rows[i]["remoteArea"] = _mRow["remoteArea"];
                _dtTable.Rows[i]["parcelPrintMessage"] = _mRow["parcelPrintMessage"];
                _dtTable.Rows[i]["splitShipping"] = _mRow["splitShipping"];
                _dtTable.Rows[i]["ableSplitShipping"] = _mRow["ableSplitShipping"];
                _dtTable.Rows[i]["deliveryCompanyName"] = _mRow["deliveryCompanyName"];
                _dtTable.Rows[i]["invoiceNumber"] = _mRow["invoiceNumber"];
                _dtTable.Rows[i]["inTrasitDateTime"] = _mRow["inTrasitDateTime"];
                _dtTable.Rows[i]["deliveredDate"] = _mRow["deliveredDate"];
                _dtTable.Rows[i]["refer"] = _mRow["refer"];
            }
        }

        /// <summary>
        /// 상품준비중 상태 변경 API
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/ordersheets-acknowledgement
        /// </summary>
        /// <param name="sShipmentBoxIds">묶음배송번호(배열)</param>
        /// <returns></returns>
        private CoupangOrderSheetReadyResponse UpdateOrderSheetReadyApi(string[] sShipmentBoxIds)
        {
            // Null is rejected here; an empty array has already been refused by
            // UpdateOrderSheetReady.
            if (sShipmentBoxIds == null)
            {
                throw new Exception("묶음배송번호를 넣어주세요.");
            }

            // Caps the batch at 50 box IDs; for example 51 IDs throw before any request, so larger
            // sets must be split by the caller.
            if (sShipmentBoxIds.Length > 50)
            {
                throw new Exception("최대 50개까지만 요청하실 수 있습니다.");
            }

            var path = string.Format(sOrderSheetReadyPath, sVendorId);
            // The box IDs and vendor ID travel in the body; CoupangOrderSheetReady derives from
            // the envelope class, so the next line stamps path, PUT and keys onto the same object.
            CoupangOrderSheetReady req = new CoupangOrderSheetReady() { vendorId = sVendorId, shipmentBoxIds = sShipmentBoxIds };
            SetCoupangApiBaseData(path, PUT, req);

            // Post serializes the whole object, so one JSON body holds vendorId, shipmentBoxIds
            // and the envelope fields.
            CoupangOrderSheetReadyResponse result = Post<CoupangOrderSheetReadyResponse, CoupangOrderSheetReady>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangOrderSheetReadyResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 상품준비중 처리
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/ordersheets-acknowledgement
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn">업체정보 재조회 여부</param>
        /// <param name="_iSiteKeyCode">사이트 키 코드</param>
        /// <param name="_sShipmentBoxIds">배송번호목록</param>
        /// <returns></returns>
        public DataTable UpdateOrderSheetReady(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, string[] _sShipmentBoxIds)
        {

            // An empty array is refused here, before credentials are loaded.
            if(_sShipmentBoxIds.Length < 1)
            {
                throw new Exception("배송번호목록을 넣어주세요.");
            }

            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            CoupangOrderSheetReadyResponse result = UpdateOrderSheetReadyApi(_sShipmentBoxIds);
            if (!result.isSuccess)
            {
                // The failure message is a fixed text rather than result.message.
                throw new Exception("상품준비중 처리 실패하였습니다.");
            }

            // Per-box results: each row reports shipmentBoxId, succeed, resultCode, resultMessage
            // and retryRequired, so a partial success shows up row by row instead of as an
            // exception.
            return ConvertToDataTable<CoupangOrderSheetResult>(result.data.responseList);
        }

        /// <summary>
        /// 송장업로드(일반송장등록, 분리배송송장등록 API 공통)
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/invoices
        /// </summary>
        /// <param name="_req"></param>
        /// <param name="_bIsUpdate">false=송장업로드, true=송장업로드 수정</param>
        /// <returns></returns>
        private CoupangOrderSheetIvoicesResponse OrderInvoicesApi(CoupangOrderSheetInvoicesRequest _req, bool _bIsUpdate = false)
        {
            // Picks the create or the update endpoint; both are sent with POST and the same
            // request body.
            string sPath = string.Format(sOrderInvoicesPath, sVendorId);
            if (_bIsUpdate)
            {
                sPath = string.Format(sOrderUpdateInvoicesPath, sVendorId);
            }
            else
            {
                sPath = string.Format(sOrderInvoicesPath, sVendorId);
            }

            // The invoice request object doubles as the envelope, so path, verb and keys are added
            // to the same JSON as vendorId and the invoice list.
            SetCoupangApiBaseData(sPath, POST, _req);

            CoupangOrderSheetIvoicesResponse result = Post<CoupangOrderSheetIvoicesResponse, CoupangOrderSheetInvoicesRequest>(sDEFAULT_PATH, _req);
            if (result == null)
            {
                result = new CoupangOrderSheetIvoicesResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 송장정보 검색후 유효성 체크
        /// </summary>
        public bool IsValidInvoices(DataTable _dtInvoices)
        {
            // Checks only that all eight columns AddOrderSheetInvoices reads are present; their
            // values and types are not examined.
            string[] arCols = new string[]
            {
                   "shipmentBoxId"
                ,  "orderId"
                ,  "deliveryCompanyCode"
                ,  "invoiceNumber"
                ,  "vendorItemId"
                ,  "splitShipping"
                ,  "preSplitShipped"
                ,  "estimatedShippingDate"
            };

            for (int i = 0; i < arCols.Length; i++)
            {
                if (!IsHaveColumn(arCols[i], _dtInvoices))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 송장정보 빈 테이블 생성
        /// </summary>
        public DataTable CreateEmptyInvoicesTable()
        {
            // Creates a table with exactly the columns IsValidInvoices requires and
            // AddOrderSheetInvoices reads, typed as the request model expects.
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    //배송번호
                    { "shipmentBoxId", typeof(Int64) },
                    //주문번호
                    { "orderId", typeof(Int64) },
                    //택배사코드
                    { "deliveryCompanyCode", typeof(string) },
                    //운송장번호
                    { "invoiceNumber", typeof(string) },
                    //업체상품옵션ID
                    { "vendorItemId", typeof(Int64) },
                    //분리배송여부
                    { "splitShipping", typeof(bool) },
                    //사전구매여부
                    { "preSplitShipped", typeof(bool) },
                    //분리배송 출고예정일
                    { "estimatedShippingDate", typeof(string) }
                }
            };
            return dt;
        }

        /// <summary>
        /// 송장업로드(일반송장등록, 분리배송송장등록 API 공통) 요청
        /// </summary>
        /// <param name="_dtInvoices"></param>
        /// <returns></returns>
        public DataTable AddOrderSheetInvoices(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, DataTable _dtInvoices)
        {
            // A null or empty table is rejected before credentials are loaded.
            if (_dtInvoices == null || _dtInvoices.Rows.Count == 0)
            {
                throw new Exception("업로드 할 송장정보를 입력해주세요.");
            }

            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            //송장정보 셋팅
            List<CoupangOrderSheetInvoiceApplyData> listInvoiceApllyData = new List<CoupangOrderSheetInvoiceApplyData>();
            // One CoupangOrderSheetInvoiceApplyData per row, in row order.
            for (int i = 0; i < _dtInvoices.Rows.Count; i++)
            {
                DataRow dr = _dtInvoices.Rows[i];
                CoupangOrderSheetInvoiceApplyData invoiceData = new CoupangOrderSheetInvoiceApplyData();
                invoiceData.shipmentBoxId = GMod.ConvertToLong(dr["shipmentBoxId"]);
                invoiceData.orderId = GMod.ConvertToLong(dr["orderId"]);
                invoiceData.deliveryCompanyCode = dr["deliveryCompanyCode"].ToString();
                invoiceData.invoiceNumber = dr["invoiceNumber"].ToString();
                invoiceData.vendorItemId = GMod.ConvertToLong(dr["vendorItemId"]);
                // Boolean.Parse needs True or False text, in any letter case; a DBNull cell gives
                // an empty string and throws FormatException, so both flag columns must be filled.
                invoiceData.splitShipping = Boolean.Parse(dr["splitShipping"].ToString());
                invoiceData.preSplitShipped = Boolean.Parse(dr["preSplitShipped"].ToString());
                // estimatedShippingDate is sent as the cell's text; a DBNull cell becomes an empty
                // string.
                invoiceData.estimatedShippingDate = dr["estimatedShippingDate"].ToString();

                listInvoiceApllyData.Add(invoiceData);
            }

            //각종 요청 텍스트 넣기
            CoupangOrderSheetInvoicesRequest invoicesData = new CoupangOrderSheetInvoicesRequest();
            invoicesData.vendorId = sVendorId;
            // All rows go into one request; unlike the product-preparing call, no batch size is
            // checked here.
            invoicesData.orderSheetInvoiceApplyDtos = listInvoiceApllyData.ToArray();

            //송장 업로드
            CoupangOrderSheetIvoicesResponse result = OrderInvoicesApi(invoicesData);
            // The _bIsUpdate flag is left at false, so this goes to the create endpoint.
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // Per-box results from responseList; boxes with succeed false or retryRequired true
            // are reported there rather than as an exception.
            return ConvertToDataTable<CoupangOrderSheetInvoiceResult>(result.data.responseList);
        }

        /// <summary>
        /// 송장업로드(일반송장등록, 분리배송송장등록 API 공통) 수정 요청
        /// </summary>
        /// <param name="_dtInvoices"></param>
        /// <returns></returns>
        public DataTable UpdateOrderSheetInvoices(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, DataTable _dtInvoices)
        {
            // Same conversion as AddOrderSheetInvoices; only the endpoint chosen in
            // OrderInvoicesApi differs.
            if (_dtInvoices == null || _dtInvoices.Rows.Count == 0)
            {
                throw new Exception("업로드 할 송장정보를 입력해주세요.");
            }

            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            //송장정보 셋팅
            List<CoupangOrderSheetInvoiceApplyData> listInvoiceApllyData = new List<CoupangOrderSheetInvoiceApplyData>();
            for (int i = 0; i < _dtInvoices.Rows.Count; i++)
            {
                DataRow dr = _dtInvoices.Rows[i];
                CoupangOrderSheetInvoiceApplyData invoiceData = new CoupangOrderSheetInvoiceApplyData();
                invoiceData.shipmentBoxId = GMod.ConvertToLong(dr["shipmentBoxId"]);
                invoiceData.orderId = GMod.ConvertToLong(dr["orderId"]);
                invoiceData.deliveryCompanyCode = dr["deliveryCompanyCode"].ToString();
                invoiceData.invoiceNumber = dr["invoiceNumber"].ToString();
                invoiceData.vendorItemId = GMod.ConvertToLong(dr["vendorItemId"]);
                invoiceData.splitShipping = Boolean.Parse(dr["splitShipping"].ToString());
                invoiceData.preSplitShipped = Boolean.Parse(dr["preSplitShipped"].ToString());
                invoiceData.estimatedShippingDate = dr["estimatedShippingDate"].ToString();

                listInvoiceApllyData.Add(invoiceData);
            }

            //각종 요청 텍스트 넣기
            CoupangOrderSheetInvoicesRequest invoicesData = new CoupangOrderSheetInvoicesRequest();
            invoicesData.vendorId = sVendorId;
            invoicesData.orderSheetInvoiceApplyDtos = listInvoiceApllyData.ToArray();

            //송장 업로드
            CoupangOrderSheetIvoicesResponse result = OrderInvoicesApi(invoicesData, true);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            return ConvertToDataTable<CoupangOrderSheetInvoiceResult>(result.data.responseList);
        }
        #endregion

        #region 반품(CANCEL) API

        /// <summary>
        /// 고객 또는 구매자의 취소요청(환불)이 접수된 경우 설정. 반품건도 취소요청(CANCEL) 상태로 설정
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/stoppedshipment-1
        /// </summary>
        /// <param name="_lReceiptId">접수번호</param>
        /// <param name="_lCancelCount">반품 취소수량</param>
        /// <returns></returns>
        private CoupangApiBaseResponse3 StoppedShipmentApi(long _lReceiptId, long _lCancelCount)
        {
            //url 조합
            string sPath = string.Format(sStoppedShipmentPath, sVendorId, _lReceiptId);

            // The body repeats the vendor ID and receipt ID from the path and adds the cancel
            // count.
            StoppedShipmentData req = new StoppedShipmentData();
            req.vendorId = sVendorId;
            req.receiptId = _lReceiptId;
            req.cancelCount = _lCancelCount;

            // The Coupang-side verb is PUT, while Post itself sends the envelope by POST.
            SetCoupangApiBaseData(sPath, PUT, req);

            CoupangApiBaseResponse3 result = Post<CoupangApiBaseResponse3, StoppedShipmentData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangApiBaseResponse3();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 고객 또는 구매자의 취소요청(환불)이 접수된 경우 설정. 반품건도 취소요청(CANCEL) 상태로 설정
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/stoppedshipment-1
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_lReceiptId"></param>
        /// <param name="_lCancelCount"></param>
        /// <param name="_sResultMessage"></param>
        /// <returns></returns>
        public bool StoppedShipment(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, long _lReceiptId, long _lCancelCount, out string _sResultMessage)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            //업로드
            CoupangApiBaseResponse3 result = StoppedShipmentApi(_lReceiptId, _lCancelCount);
            // An API-level failure throws; otherwise the out message and the return value come
            // from data.resultMessage and data.resultCode.
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // Assigned only when no exception was thrown above.
            _sResultMessage = result.data.resultMessage;

            // True only when data.resultCode is exactly SUCCESS; a call that succeeds with another
            // result code returns false with the message set.
            return result.data.resultCode == "SUCCESS";
        }
        #endregion

        #region 고객이 직접 회수한 반품(CANCEL) 건을 출고중지완료로 처리 API

        /// <summary>
        /// 고객이 직접 회수한 반품 건의 출고중지완료 처리
        /// </summary>
        /// <param name="_lReceiptId">접수번호</param>
        /// <param name="_sDeliveryCompanyCode">택배사코드</param>
        /// <param name="_sInvoiceNumber">송장번호</param>
        /// <returns></returns>
        private CoupangApiBaseResponse3 CompletedShipmentApi(long _lReceiptId, string _sDeliveryCompanyCode, string _sInvoiceNumber)
        {
            //url 조합
            string sPath = string.Format(sCompletedShipmentPath, sVendorId, _lReceiptId);

            // The body carries the vendor ID, the receipt ID and the carrier code and invoice
            // number of the return shipment.
            CompletedShipmentData req = new CompletedShipmentData();
            req.vendorId = sVendorId;
            req.receiptId = _lReceiptId;
            req.deliveryCompanyCode = _sDeliveryCompanyCode;
            req.invoiceNumber = _sInvoiceNumber;

            // Stamped as a Coupang PUT, as for stopped shipments.
            SetCoupangApiBaseData(sPath, PUT, req);

            CoupangApiBaseResponse3 result = Post<CoupangApiBaseResponse3, CompletedShipmentData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangApiBaseResponse3();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 고객이 직접 회수한 반품 건의 출고중지완료 처리
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_lReceiptId"></param>
        /// <param name="_sDeliveryCompanyCode"></param>
        /// <param name="_sInvoiceNumber"></param>
        /// <param name="_sResultMessage"></param>
        /// <returns></returns>
        public bool CompletedShipment(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, long _lReceiptId, string _sDeliveryCompanyCode, string _sInvoiceNumber, out string _sResultMessage)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            //업로드
            CoupangApiBaseResponse3 result = CompletedShipmentApi(_lReceiptId, _sDeliveryCompanyCode, _sInvoiceNumber);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            _sResultMessage = result.data.resultMessage;

            // Same result rule as StoppedShipment: true only for resultCode SUCCESS.
            return result.data.resultCode == "SUCCESS";
        }
        #endregion

        #region 반품 및 환불 관련 주문 API

        /// <summary>
        /// 반품 및 환불 관련 API 
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/returnrequests
        /// </summary>
        /// <param name="_dtCreateAtFrom"></param>
        /// <param name="_dtCreateAtTo"></param>
        /// <param name="_sCancelType">취소유형 RETURN, CANCEL</param>
        /// <param name="_sStatus">반품요청상태</param>
        /// <param name="_sOrderId">주문번호</param>
        /// <param name="_sNextToken">다음페이지 토큰 번호</param>
        /// <param name="_iMaxPerPage">페이지당 표시 개수</param>
        /// <returns></returns>
        private CoupangReturnsSearchResponse ReturnSearchApi(DateTime _dtCreateAtFrom, DateTime _dtCreateAtTo, string _sCancelType = "", string _sStatus = "", string _sOrderId = "", string _sNextToken = "", int _iMaxPerPage = 50)
        {
            //url 조합
            string sPath = string.Format(sReturnPath, sVendorId);
            // The query always has searchType, createdAtFrom and createdAtTo; cancelType, status,
            // orderId and nextToken are added only when non-empty.
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            // Sent with an empty value, which CreateQueryString renders as searchType=.
            listQuery.Add(new KeyValuePair<string, string>("searchType", ""));
            // Date-only text, so any time on the DateTime bounds is dropped.
            listQuery.Add(new KeyValuePair<string, string>("createdAtFrom", _dtCreateAtFrom.ToString(sDATE_FORMAT_2)));
            listQuery.Add(new KeyValuePair<string, string>("createdAtTo", _dtCreateAtTo.ToString(sDATE_FORMAT_2)));
            if (!string.IsNullOrEmpty(_sCancelType))
            {
                listQuery.Add(new KeyValuePair<string, string>("cancelType", _sCancelType));
            }
            if (!string.IsNullOrEmpty(_sStatus))
            {
                listQuery.Add(new KeyValuePair<string, string>("status", _sStatus));
            }
            if (!string.IsNullOrEmpty(_sOrderId))
            {
                listQuery.Add(new KeyValuePair<string, string>("orderId", _sOrderId));
            }
            if (!string.IsNullOrEmpty(_sNextToken))
            {
                listQuery.Add(new KeyValuePair<string, string>("nextToken", _sNextToken));
            }

            //API 조회
            CoupangApiBaseRequestDataWithQuery req = CreateCoupangApiBaseData(sPath, GET, CreateQueryString(listQuery));

            CoupangReturnsSearchResponse result = Post<CoupangReturnsSearchResponse, CoupangApiBaseRequestDataWithQuery>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangReturnsSearchResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 반품 및 환불 관련 API ( 취소+반품 통합 )
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/returnrequests
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iSiteKeyCode">사이트 코드</param>
        /// <param name="_dtCreatedAtFrom">조회 시작일</param>
        /// <param name="_dtCreatedAtTo">조회 종료일</param>
        /// <param name="_sOrderId">주문번호</param>
        /// <returns></returns>
        public DataTable CancelSearch(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, DateTime _dtCreatedAtFrom, DateTime _dtCreatedAtTo, string _sOrderId)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            // Collects cancel requests across the date range into one table, or returns null when
            // no window returned any data.
            DataTable dtResult = null;
            DataTable dtTemp = null;

            // Splits the requested range into windows of at most 31 days, one API call each.
            // Example: a 70-day range gives days 0–31, then 32–63, then 64–70. dDay is measured on
            // the remaining span before clipping, which is what keeps the loop going.
            DateTime dStart = _dtCreatedAtFrom;
            DateTime dEnd = _dtCreatedAtTo;
            TimeSpan ts;
            double dDay;
            do
            {
                // The day difference uses dates only, so times of day never shift window
                // boundaries.
                ts = dEnd.Date - dStart.Date;
                dDay = ts.TotalDays;
                // When the remaining span is 31 days or fewer the window runs to the requested
                // end; if the start lies after the end, dDay is negative and a single call is made
                // with the bounds as given.
                if (dDay > 31) dEnd = dStart.AddDays(31);

                #region : 반품 조회  :
                //반품 조회 : 취소 + 반품 요청
                CoupangReturnsSearchResponse result = ReturnSearchApi(dStart, dEnd, "CANCEL", "", _sOrderId);
                // Any failing window aborts the whole search with an exception, and rows from
                // earlier windows are discarded.
                if (!result.isSuccess)
                {
                    throw new Exception(result.message);
                }

                // A window with an empty data array adds nothing.
                if (result.data.Length > 0)
                {
                    if (dtResult == null)
                    {
                        // The first non-empty window defines the schema of the result table.
                        dtResult = ConvertToDataTable<CoupangReturnResponseData>(result.data);
                    }
                    else
                    {
                        dtTemp = ConvertToDataTable<CoupangReturnResponseData>(result.data);
                        for (int i = 0; i < dtTemp.Rows.Count; i++)
                        {
                            DataRow nRow = dtResult.NewRow();
                            // Later windows are copied by ItemArray, which relies on both tables
                            // coming from the same model type and thus having identical column
                            // order.
                            nRow.ItemArray = dtTemp.Rows[i].ItemArray;
                            dtResult.Rows.Add(nRow);
                        }
                    }
                }
                #endregion

                //다하면 기간 초기화
                dStart = dEnd.AddDays(1);
                // The next window starts the day after the last one ended, so no day is queried
                // twice, and dEnd is reset to the overall end before the next clip.
                dEnd = _dtCreatedAtTo;
            } while (dDay > 31);

            return dtResult;
        }

        /// <summary>
        /// 반품 및 환불 관련 API( 취소+반품 통합 )
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/returnrequests
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iSiteKeyCode">사이트 코드</param>
        /// <param name="_dtCreatedAtFrom">조회 시작일</param>
        /// <param name="_dtCreatedAtTo">조회 종료일</param>
        /// <param name="_sOrderId">주문번호</param>
        /// <returns></returns>
        public DataTable CancelItemsSearch(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, DateTime _dtCreatedAtFrom, DateTime _dtCreatedAtTo, string _sOrderId)
        {
            //주문찾기
            DataTable dtMain = CancelSearch(_db, _bAuthYn, _iSiteKeyCode, _dtCreatedAtFrom, _dtCreatedAtTo, _sOrderId);

            //출력
            DataTable dtResult = null;
            DataTable dtTemp = null;
            // No cancel requests in the range gives null rather than an empty table.
            if (dtMain == null)
            {
                return dtResult;
            }

            //각각 주문의 구매항목 출력
            for (int i = 0; i < dtMain.Rows.Count; i++)
            {
                // Flattens each request's returnItems into item rows; the result has only
                // CoupangReturnItem columns.
                CoupangReturnItem[] cois = dtMain.Rows[i]["returnItems"] as CoupangReturnItem[];
                dtTemp = ConvertToDataTable<CoupangReturnItem>(cois);
                if (dtResult == null)
                {
                    dtResult = dtTemp;
                }
                else
                {
                    for (int j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        // Later item tables are merged in by column name with ImportRow.
                        dtResult.ImportRow(dtTemp.Rows[j]);
                    }
                }
            }

            return dtResult;
        }

        /// <summary>
        /// 임시 검색된 주문 건들에 대해서 구매항목 가져오기
        /// </summary>
        /// <param name="_dtCancelOrders">주문 검색 결과</param>
        /// <returns></returns>
        public DataTable CancelItemsSearch(DataTable _dtCancelOrders)
        {
            // Same flattening for a table already returned by CancelSearch, without another API
            // call; an input with no rows gives null.
            DataTable dtMain = _dtCancelOrders;
            //출력
            DataTable dtResult = null;
            DataTable dtTemp = null;

            //각각 주문의 구매항목 출력
            for (int i = 0; i < dtMain.Rows.Count; i++)
            {
                CoupangReturnItem[] cois = dtMain.Rows[i]["returnItems"] as CoupangReturnItem[];
                dtTemp = ConvertToDataTable<CoupangReturnItem>(cois);
                if (dtResult == null)
                {
                    dtResult = dtTemp;
                }
                else
                {
                    for (int j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        dtResult.ImportRow(dtTemp.Rows[j]);
                    }
                }
            }

            return dtResult;
        }

        /// <summary>
        /// 환불요청건 데이터 로우에서 환불요청 건에 대한 구매항목 가져오기
        /// </summary>
        /// <param name="_drCancelRow">환불요청건 DataRow</param>
        /// <returns></returns>
        public DataTable CancelItemsSearch(DataRow _drCancelRow)
        {
            //출력
            CoupangReturnItem[] cois = _drCancelRow["returnItems"] as CoupangReturnItem[];
            // Items of a single cancel request row; the row must carry the returnItems column of
            // CoupangReturnResponseData.
            return ConvertToDataTable<CoupangReturnItem>(cois);
        }

        #endregion

        #region 상품문의 관련 API
        /// <summary>
        /// 상품문의 시간 기준 검색 API
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/onlineinquiries
        /// </summary>
        /// <param name="_sAnsweredType">답변 여부(ALL 전체조회, ANSWERED 답변완료, NOANSWER 답변x)</param>
        /// <param name="_dtInquiryStartAt">문의 시작일</param>
        /// <param name="_dtInquiryEndAt">문의 완료일</param>
        /// <param name="_iPageNum">페이지 넘버</param>
        /// <param name="_iPageSize">페이지 사이즈</param>
        /// <returns></returns>
        private CoupangProductInquiryResponse ProductInquiriesSearchApi(string _sAnsweredType, DateTime _dtInquiryStartAt, DateTime _dtInquiryEndAt, int _iPageNum = 1, int _iPageSize = 10)
        {
            //url 조합
            string sPath = string.Format(sOnlineInquiriesPath, sVendorId);

            //gET 호출
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            // answeredType and both dates are always sent; pageNum and pageSize only when they
            // differ from 1 and 10.
            listQuery.Add(new KeyValuePair<string, string>("answeredType", _sAnsweredType));
            listQuery.Add(new KeyValuePair<string, string>("inquiryStartAt", _dtInquiryStartAt.ToString(sDATE_FORMAT_2)));
            listQuery.Add(new KeyValuePair<string, string>("inquiryEndAt", _dtInquiryEndAt.ToString(sDATE_FORMAT_2)));
            if (_iPageNum != 1)
            {
                listQuery.Add(new KeyValuePair<string, string>("pageNum", _iPageNum.ToString()));
            }
            if (_iPageSize != 10)
            {
                listQuery.Add(new KeyValuePair<string, string>("pageSize", _iPageSize.ToString()));
            }

            CoupangApiBaseRequestDataWithQuery req = CreateCoupangApiBaseData(sPath, GET, CreateQueryString(listQuery));

            CoupangProductInquiryResponse result = Post<CoupangProductInquiryResponse, CoupangApiBaseRequestDataWithQuery>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangProductInquiryResponse();
                result.SetUnkonwnError();
            }
            return result;
        }


        /// <summary>
        /// 전체 문의하기 정보 검색
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/onlineinquiries
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_iPageNum">페이지 넘버</param>
        /// <param name="_iTotalPages">전체 페이지</param>
        /// <param name="_sAnsweredType">답변 여부(ALL 전체조회, ANSWERED 답변완료, NOANSWER 답변x)</param>
        /// <param name="_dtInquiryStartAt">문의 시작일</param>
        /// <param name="_dtInquiryEndAt">문의 완료일</param>
        /// <returns></returns>
        public DataTable ProductInquiriesSearch(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, int _iPageNum, out int _iTotalPages, string _sAnsweredType, DateTime _dtInquiryStartAt, DateTime _dtInquiryEndAt)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            // Sent as pageSize because it differs from the default of 10.
            int iPageSize = 50;

            DataTable dtResult = null;
            CoupangProductInquiryResponse result = ProductInquiriesSearchApi(_sAnsweredType, _dtInquiryStartAt, _dtInquiryEndAt, _iPageNum, iPageSize);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // An empty result reports zero pages; it is raised to 1 so the caller always has a
            // first page.
            _iTotalPages = result.data.pagination.totalPages;
            if (_iTotalPages == 0) _iTotalPages = 1;

            //결과 정리
            dtResult = ConvertToDataTable<CoupangProductInquiry>(result.data.content);
            // orderIdList and commentCnt are derived display columns, filled per row below.
            dtResult.Columns.Add("orderIdList", typeof(string));
            dtResult.Columns.Add("commentCnt", typeof(int));
            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                DataRow gRow = dtResult.Rows[i];

                //주문번호 더하기
                List<long> orderIds = gRow["orderIds"] as List<long>;
                // Example: orderIds 11 and 12 become 11,12.
                gRow["orderIdList"] = String.Join(",", orderIds);

                //덧글 개수 더하기
                CoupangProductInquiryComment[] pics = gRow["commentDtoList"] as CoupangProductInquiryComment[];
                // commentCnt is the number of answers in commentDtoList.
                gRow["commentCnt"] = pics.Length;
            }

            return dtResult;
        }
        /// <summary>
        /// Returns the comments of one inquiry row as a table; the row must come from
        /// ProductInquiriesSearch's table.
        /// </summary>
        public DataTable GetProductInquiryComments(DataRow _row)
        {
            CoupangProductInquiryComment[] pics = _row["commentDtoList"] as CoupangProductInquiryComment[];
            return ConvertToDataTable<CoupangProductInquiryComment>(pics);
        }

        /// <summary>
        /// 상품문의 답변 작성 API
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/onlineinquiriesreplies
        /// </summary>
        /// <param name="_lInquiryId">문의번호</param>
        /// <param name="_sContent">덧글작성값</param>
        /// <param name="_sReplyBy">덧글작성자명</param>
        /// <returns></returns>
        private CoupangApiBaseResponse2 AddProductInquiryRepliceApi(long _lInquiryId, string _sContent, string _sReplyBy)
        {
            //url 생성
            string sPath = string.Format(sOnlineInquiriesReplicesPath, sVendorId, _lInquiryId);

            // The reply body holds the content, the vendor ID and the responder name; the inquiry
            // ID is only in the path.
            CoupangProductInquiryRepliceData req = new CoupangProductInquiryRepliceData(); 
            req.content = _sContent;
            req.vendorId = sVendorId;
            req.replyBy = _sReplyBy;

            // Stamped as a Coupang POST.
            SetCoupangApiBaseData(sPath, POST, req);

            CoupangApiBaseResponse2 result = Post<CoupangApiBaseResponse2, CoupangProductInquiryRepliceData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangApiBaseResponse2();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 상품문의 답변 작성
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/onlineinquiriesreplies
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_lInquiryId">문의번호</param>
        /// <param name="_sContent">덧글작성값</param>
        /// <param name="_sReplyBy">덧글작성자명</param>
        /// <returns></returns>
        public bool AddProductInquiryReplice(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, long _lInquiryId, string _sContent, string _sReplyBy)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            CoupangApiBaseResponse2 result = AddProductInquiryRepliceApi(_lInquiryId, _sContent, _sReplyBy);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            // Returns true on success; every failure arrives as an exception.
            return true;
        }
        #endregion

        #region 고객센터 상담 문의
        /// <summary>
        /// Queries call-center inquiries. When a vendor item ID is given, the date range is left
        /// out and the item ID is sent instead; orderId is sent when not -1, and pageNum and
        /// pageSize only when they differ from 1 and 10. Example: vendor item 7001 with status S
        /// gives partnerCounselingStatus=S&amp;vendorItemId=7001.
        /// </summary>
        private CoupangCallCenterInquirySearchResponse CallCenterInquiriesSearchApi(string _sPartnerCounselingStatus, DateTime _dtInquiryStartAt, DateTime _dtInquiryEndAt, long _lOrderId = -1, string _sVendorItemId = "", int _iPageNum = 1, int _iPageSize = 10)
        {
            //url 조합
            string sPath = string.Format(sCallCenterInquiriesPath, sVendorId);

            //gET 호출
            List<KeyValuePair<string, string>> listQuery = new List<KeyValuePair<string, string>>();
            listQuery.Add(new KeyValuePair<string, string>("partnerCounselingStatus", _sPartnerCounselingStatus));
            if(String.IsNullOrEmpty(_sVendorItemId))
                listQuery.Add(new KeyValuePair<string, string>("inquiryStartAt", _dtInquiryStartAt.ToString(sDATE_FORMAT_2)));
            if (String.IsNullOrEmpty(_sVendorItemId))
                listQuery.Add(new KeyValuePair<string, string>("inquiryEndAt", _dtInquiryEndAt.ToString(sDATE_FORMAT_2)));
            if (_lOrderId != -1)
            {
                listQuery.Add(new KeyValuePair<string, string>("orderId", _lOrderId.ToString()));
            }
            if (!String.IsNullOrEmpty(_sVendorItemId))
            {
                listQuery.Add(new KeyValuePair<string, string>("vendorItemId", _sVendorItemId.ToString()));
            }
            if (_iPageNum != 1)
            {
                listQuery.Add(new KeyValuePair<string, string>("pageNum", _iPageNum.ToString()));
            }
            if (_iPageSize != 10)
            {
                listQuery.Add(new KeyValuePair<string, string>("pageSize", _iPageSize.ToString()));
            }

            CoupangApiBaseRequestDataWithQuery req = CreateCoupangApiBaseData(sPath, GET, CreateQueryString(listQuery));

            CoupangCallCenterInquirySearchResponse result = Post<CoupangCallCenterInquirySearchResponse, CoupangApiBaseRequestDataWithQuery>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangCallCenterInquirySearchResponse();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 전체 문의하기 정보 검색
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/get_v4-vendors-vendorid-callcenterinquiries
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_iPageNum">페이지 넘버</param>
        /// <param name="_iTotalPages">전체 페이지</param>
        /// <param name="_sPartnerCounselingStatus">상담상태 MANUAL_RESPONSE	수동상담 필요</param>
        /// <param name="_dtInquiryStartAt">시작일</param>
        /// <param name="_dtInquiryEndAt">종료일</param>
        /// <param name="_lOrderId">주문번호</param>
        /// <returns></returns>
        public DataTable CallCenterInquiriesSearch(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode
            , int _iPageNum, out int _iTotalPages, string _sPartnerCounselingStatus, DateTime _dtInquiryStartAt, DateTime _dtInquiryEndAt, long _lOrderId = -1)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            // Sent as pageSize because it differs from the default of 10.
            int iPageSize = 30;

            DataTable dtResult = null;
            // The vendor item filter is passed empty, so this search always sends the date range.
            CoupangCallCenterInquirySearchResponse result = CallCenterInquiriesSearchApi(_sPartnerCounselingStatus, _dtInquiryStartAt, _dtInquiryEndAt, _lOrderId, "", _iPageNum, iPageSize);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            _iTotalPages = result.data.pagination.totalPages;
            // Zero pages is raised to 1, as in ProductInquiriesSearch.
            if (_iTotalPages == 0) _iTotalPages = 1;

            //결과 정리
            dtResult = ConvertToDataTable<CoupangCallCenterInquiry>(result.data.content);
            // answerCnt and vendorItemIds are derived display columns, filled by the two loops
            // below.
            dtResult.Columns.Add("answerCnt", typeof(int));
            dtResult.Columns.Add("vendorItemIds", typeof(String));
            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                DataRow gRow = dtResult.Rows[i];

                //업체상품ID들 집어넣기
                List<long> vendIds = gRow["vendorItemId"] as List<long>;
                // vendorItemId is a list in the model; its values are joined with commas, and an
                // empty or missing list becomes an empty string.
                if (vendIds != null && vendIds.Count > 0)
                {
                    gRow["vendorItemIds"] = String.Join(",", vendIds);
                }
                else
                {
                    gRow["vendorItemIds"] = "";
                }
            }

            //덧글개수 연산하기
            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                // answerCnt is the length of each row's replies array.
                CoupangCallCenterInquiryAnswer[] pics = dtResult.Rows[i]["replies"] as CoupangCallCenterInquiryAnswer[];
                dtResult.Rows[i]["answerCnt"] = pics.Length;
            }

            return dtResult;
        }

        /// <summary>
        /// Replies of one inquiry row as a table; the row must carry the replies column of
        /// CoupangCallCenterInquiry.
        /// </summary>
        public DataTable GetCallCenterInquiryAnswers(DataRow _row)
        {
            CoupangCallCenterInquiryAnswer[] pics = _row["replies"] as CoupangCallCenterInquiryAnswer[];
            return ConvertToDataTable<CoupangCallCenterInquiryAnswer>(pics);
        }

        /// <summary>
        /// Posts an answer to a call-center inquiry; the inquiry ID appears both in the path and in
        /// the body, and parentAnswerId links the answer to an earlier one.
        /// </summary>
        private CoupangApiBaseResponse2 AddCallCenterInquiryAnswerApi(long _lInquiryId, string _sContent, string _sReplyBy, long _lParentAnswerId)
        {
            //url 생성
            string sPath = string.Format(sAddCallCenterInquiryAnswerPath, sVendorId, _lInquiryId);

            AddCallCenterInquiryAnswerData req = new AddCallCenterInquiryAnswerData();
            req.vendorId = sVendorId;
            // The inquiry ID goes into the body as text while the path holds its numeric form.
            req.inquiryId = _lInquiryId.ToString();
            req.content = _sContent;
            req.replyBy = _sReplyBy;
            req.parentAnswerId = _lParentAnswerId;

            SetCoupangApiBaseData(sPath, POST, req);

            CoupangApiBaseResponse2 result = Post<CoupangApiBaseResponse2, AddCallCenterInquiryAnswerData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangApiBaseResponse2();
                result.SetUnkonwnError();
            }
            return result;
        }

        /// <summary>
        /// 고객센터 상담 문의 정보 덧글 작성
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/post_v4-vendors-vendorid-callcenterinquiries-inquiryid-replies-1
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_lInquiryId">문의번호</param>
        /// <param name="_sContent">덧글작성값</param>
        /// <param name="_sReplyBy">덧글작성자명</param>
        /// <param name="_lParentAnswerId">부모 답변 Id - 존재하지 않는 답변 적을 시 에러</param>
        /// <returns></returns>
        public bool AddCallCenterInquiryAnswer(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, long _lInquiryId, string _sContent, string _sReplyBy, long _lParentAnswerId)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            // Returns true on success; every failure arrives as an exception.
            CoupangApiBaseResponse2 result = AddCallCenterInquiryAnswerApi(_lInquiryId, _sContent, _sReplyBy, _lParentAnswerId);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            return true;
        }

        /// <summary>
        /// 고객센터 상담 문의 처리 완료
        /// 팀 > 개발 > 1_개발TM > 13_오픈 api 개발 > 13-01. 오픈마켓 API 가이드 게시글 참조
        /// https://docs.coupangcorp.com/reference/put_v4-vendors-vendorid-callcenterinquiries-inquiryid-confirms-1
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_bAuthYn"></param>
        /// <param name="_iSiteKeyCode"></param>
        /// <param name="_lInquiryId">문의번호</param>
        /// <param name="_sConfirmBy">처리자명</param>
        /// <returns></returns>
        public bool CallCenterInquiryConfirm(MjLib.DB.Database _db, bool _bAuthYn, int _iSiteKeyCode, long _lInquiryId, string _sConfirmBy)
        {
            //인증
            if (_bAuthYn || this.iSiteKeyCode != _iSiteKeyCode)
            {
                if (!LoadAuthInfo(_db, _iSiteKeyCode))
                {
                    throw new Exception(sAUTH_FAIL_MSG);
                }
            }

            CoupangApiBaseResponse2 result = CallCenterInquiryConfirmApi(_lInquiryId, _sConfirmBy);
            if (!result.isSuccess)
            {
                throw new Exception(result.message);
            }

            return true;
        }

        /// <summary>
        /// Marks a call-center inquiry as handled: a Coupang PUT on the confirms path with only
        /// confirmBy in the body, the vendor and inquiry IDs being in the path.
        /// </summary>
        private CoupangApiBaseResponse2 CallCenterInquiryConfirmApi(long _lInquiryId, string _sConfirmBy)
        {
            //url 생성
            string sPath = string.Format(sCallCenterInquiryConfirmsPath, sVendorId, _lInquiryId);

            CoupangCallCenterInquiryConfirmData req = new CoupangCallCenterInquiryConfirmData();
            req.confirmBy = _sConfirmBy;

            SetCoupangApiBaseData(sPath, PUT, req);

            CoupangApiBaseResponse2 result = Post<CoupangApiBaseResponse2, CoupangCallCenterInquiryConfirmData>(sDEFAULT_PATH, req);
            if (result == null)
            {
                result = new CoupangApiBaseResponse2();
                result.SetUnkonwnError();
            }
            return result;
        }
        #endregion

        #region models
        #region 공통 클래스
        /// <summary>
        /// Base reply model; isSuccess here depends only on errorCode being empty.
        /// </summary>
        public class CoupangApiBaseResponse
        {
            public bool isSuccess
            {
                get
                {
                    // errorCode starts as string.Empty and the deserializer skips JSON nulls, so
                    // only a non-empty errorCode in the reply or SetUnkonwnError makes this false.
                    return errorCode == string.Empty;
                }
            }

            public string errorCode { get; set; } = string.Empty;

            public string errorMessage { get; set; } = string.Empty;

            /// <summary>
            /// Marks a locally created reply as failed when Post returned null.
            /// </summary>
            public void SetUnkonwnError()
            {
                this.errorCode = "400";
                this.errorMessage = "쿠팡에서 데이터를 불러올 수 없습니다.";
            }
        }

        /// <summary>
        /// Reply model for APIs that return code and message. Its isSuccess and SetUnkonwnError
        /// hide the base members with new instead of overriding them, so a reference typed as
        /// CoupangApiBaseResponse still runs the base versions.
        /// </summary>
        public class CoupangApiBaseResponse2 : CoupangApiBaseResponse
        {
            new public bool isSuccess
            {
                get
                {
                    // Success needs code SUCCESS or 200 and no errorCode; a reply without code
                    // leaves code null and counts as failure.
                    return (this.code == "SUCCESS" || this.code == "200") && this.errorCode == string.Empty;
                }
            }

            public string code { get; set; }

            public string message { get; set; }

            /// <summary>
            /// Sets both the base pair and the code/message pair, so isSuccess is false and message
            /// carries the text callers throw.
            /// </summary>
            new public void SetUnkonwnError()
            {
                this.errorCode = "400";
                this.code = "400";
                this.errorMessage = "쿠팡에서 데이터를 불러올 수 없습니다.";
                this.message = "쿠팡에서 데이터를 불러올 수 없습니다.";
            }
        }

        /// <summary>
        /// Adds data with resultCode and resultMessage, which StoppedShipment and CompletedShipment
        /// read.
        /// </summary>
        public class CoupangApiBaseResponse3 : CoupangApiBaseResponse2
        {
            public CoupangApiResult data { get; set; }
        }

        public class CoupangApiResult
        {
            public string resultCode { get; set; }

            public string resultMessage { get; set; }
        }

        /// <summary>
        /// Paging block of list replies; totalPages feeds the out parameter of the inquiry
        /// searches.
        /// </summary>
        public class CoupangPagination
        {
            public int currentPage { get; set; }

            public int totalPages { get; set; }

            public int totalElements { get; set; }

            public int countPerPage { get; set; }
        }

        #region 요청 클래스
        /// <summary>
        /// Envelope fields serialized into every request body: Coupang path, Coupang verb, access
        /// key and secret key. Payload classes derive from this so their fields share the same JSON
        /// object.
        /// </summary>
        public class CoupangApiBaseRequestData
        {
            public string path { get; set; }

            public string method { get; set; }

            public string accessKey { get; set; }

            public string secretKey { get; set; }
        }

        /// <summary>
        /// Envelope variant carrying the URL-encoded query from CreateQueryString.
        /// </summary>
        public class CoupangApiBaseRequestDataWithQuery : CoupangApiBaseRequestData
        {
            public string query { get; set; }
        }
        #endregion
        #endregion

        #region 출고지 조회
        /// <summary>
        /// Derives from the base reply, so it uses the errorCode-only success rule.
        /// </summary>
        public class GetCoupangOutboundPlacesResponse : CoupangApiBaseResponse
        {
            public CoupangOutboundPlace[] content { get; set; }

            public CoupangPagination pagination { get; set; }
        }

        public class CoupangOutboundPlace
        {
            /// <summary>
            /// 출고지코드(출고지 생성 시 쿠팡에서 부여해주는 ID 값)
            /// </summary>
            public long outboundShippingPlaceCode { get; set; }

            /// <summary>
            /// 출고지명(출고지 생성 시 업체가 입력하여 등록한 출고지명)
            /// </summary>
            public string shippingPlaceName { get; set; }

            /// <summary>
            /// 출고지주소
            /// </summary>
            public CoupangPlaceAddress[] placeAddresses { get; set; }

            /// <summary>
            /// 도서산간 배송비 조건 정보 리스트
            /// </summary>
            public CoupangRemoteInfo[] remoteInfos { get; set; }

            /// <summary>
            /// 출고지를 생성한 일시
            /// </summary>
            public string createDate { get; set; }

            /// <summary>
            /// 해당 출고지의 사용 여부
            /// </summary>
            public bool usable { get; set; }
        }

        /// <summary>
        /// 출고지 주소
        /// </summary>
        public class CoupangPlaceAddress
        {
            /// <summary>
            /// 출고지 주소 유형
            /// </summary>
            public string addressType { get; set; }

            /// <summary>
            /// 국가 코드(내/해외판매등록)
            /// </summary>
            public string countryCode { get; set; }

            /// <summary>
            /// 담당자 전화번호
            /// </summary>
            public string companyContactNumber { get; set; }

            /// <summary>
            /// 담당자 전화번호2(해외판매등록)
            /// </summary>
            public string phoneNumber2 { get; set; }

            /// <summary>
            /// 반품지 우편번호
            /// </summary>
            public string returnZipCode { get; set; }

            /// <summary>
            /// 반품지 주소
            /// </summary>
            public string returnAddress { get; set; }

            /// <summary>
            /// 반품지 상세 주소
            /// </summary>
            public string returnAddressDetail { get; set; }
        }

        /// <summary>
        /// 도서산간 배송비 조건
        /// </summary>
        public class CoupangRemoteInfo
        {
            /// <summary>
            /// 도서산간 배송비 ID(도서산간 배송비 조건 설정 시 쿠팡에서 발급)
            /// </summary>
            public int remoteInfoId { get; set; }

            /// <summary>
            /// 배송사 코드
            /// </summary>
            public string deliveryCode { get; set; }

            /// <summary>
            /// 제주 추가 배송비(단위: 원)
            /// </summary>
            public int jejuFee { get; set; }

            /// <summary>
            /// 제주 이외 도서산간 추가 배송비
            /// </summary>
            public int notJeju { get; set; }

            /// <summary>
            /// 해당 도서산간 배송비 조건의 사용 여부
            /// </summary>
            public bool usable { get; set; }
        }
        #endregion

        #region 상품조회
        /// <summary>
        /// nextToken is handed back by ProdSearch for requesting the next page.
        /// </summary>
        public class GetCoupangSearchProductsPaginationResponse : CoupangApiBaseResponse2
        {
            public string nextToken { get; set; }
            public CoupangSearchProduct[] data { get; set; }
        }

        public class GetCoupangSearchProductsTimeResponse : CoupangApiBaseResponse2
        {
            public CoupangSearchProduct[] data { get; set; }
        }

        public class CoupangSearchProduct
        {
            /// <summary>
            /// Declared as string here, while CoupangProductDetail uses long for the same ID.
            /// </summary>
            public string sellerProductId { get; set; }
            public string sellerProductName { get; set; }
            public int displayCategoryCode { get; set; }
            public int categoryId { get; set; }
            public long productId { get; set; }
            public string vendorId { get; set; }
            public string saleStartedAt { get; set; }
            public string saleEndedAt { get; set; }
            public string brand { get; set; }
            public string statusName { get; set; }
            public string createdAt { get; set; }
        }
        
        public class GetCoupangProductDetailResponse : CoupangApiBaseResponse2
        {
            public CoupangProductDetail data { get; set; }
        }

        /// <summary>
        /// Product detail; items is the option array used for mapping checks, option lists and
        /// stock updates.
        /// </summary>
        public class CoupangProductDetail
        {
            public long sellerProductId { get; set; }
            public string statusName { get; set; }
            public long displayCategoryCode { get; set; }
            public string sellerProductName { get; set; }
            public string vendorId { get; set; }
            public string saleStartedAt { get; set; }
            public string saleEndedAt { get; set; }
            public string displayProductName { get; set; }
            public string brand { get; set; }
            public string generalProductName { get; set; }
            public string productGroup { get; set; }
            public string deliveryMethod { get; set; }
            public string deliveryCompanyCode { get; set; }
            public string deliveryChargeType { get; set; }
            public long deliveryCharge { get; set; }
            public long freeShipOverAmount { get; set; }
            public long deliveryChargeOnReturn { get; set; }
            public string remoteAreaDeliverable { get; set; }
            public string unionDeliveryType { get; set; }
            public string returnCenterCode { get; set; }
            public string returnChargeName { get; set; }
            public string companyContactNumber { get; set; }
            public string returnZipCode { get; set; }
            public string returnAddress { get; set; }
            public string returnAddressDetail { get; set; }
            public long returnCharge { get; set; }
            public long outboundShippingPlaceCode { get; set; }
            public string vendorUserId { get; set; }
            public bool requested { get; set; }
            /// <summary>
            /// Each element is one option; its vendorItemId becomes o_opcode in GetProdOptions.
            /// </summary>
            public CoupangProductDetailItem[] items { get; set; }
            public CoupangProductRequiredDocument[] requiredDocuments { get; set; }
            public string extraInfoMessage { get; set; }
            public string manufacture { get; set; }

        }

        public class CoupangProductDetailItem
        {
            public long sellerProductItemId { get; set; }
            public string isAutoGenerated { get; set; }
            public long vendorItemId { get; set; }
            public string itemName { get; set; }
            public long originalPrice { get; set; }
            public long salePrice { get; set; }
            public long maximumBuyCount { get; set; }
            public long maximumBuyForPerson { get; set; }
            public long maximumBuyForPersonPeriod { get; set; }
            public long outboundShippingTimeDay { get; set; }
            public string adultOnly { get; set; }
            public string taxType { get; set; }
            public string parallelImported { get; set; }
            public string overseasPurchased { get; set; }
            public bool pccNeeded { get; set; }
            public bool bestPriceGuaranteed3P { get; set; }
            public string externalVendorSku { get; set; }
            public string barcode { get; set; }
            public bool emptyBarcode { get; set; }
            public string emptyBarcodeReason { get; set; }
            public string modelNo { get; set; }
            public KeyValuePair<string, object>[] extraProperties { get; set; }
            public CoupangProductCertification[] certifications { get; set; }
            public string[] searchTags { get; set; }
            public CoupangProductImage[] images { get; set; }
            public CoupangProductNotice[] notices { get; set; }
            public CoupangProductAttribute[] attributes { get; set; }
            public CoupangProductContent[] contents { get; set; }
            public string offerCondition { get; set; }
            public string offerDescription { get; set; }
        }

        public class CoupangProductCertification
        {
            public string certificationType { get; set; }
            public string certificationCode { get; set; }
            public List<Dictionary<string, string>> certificationAttachments { get; set; }

        }

        public class CoupangProductImage
        {
            public int imageOrder { get; set; }
            public string imageType { get; set; }
            public string cdnPath { get; set; }
            public string vendorPath { get; set; }
        }

        public class CoupangProductNotice
        {
            public string noticeCategoryName { get; set; }
            public string noticeCategoryDetailName { get; set; }
            public string content { get; set; }
        }

        public class CoupangProductAttribute
        {
            public string attributeTypeName { get; set; }
            public string attributeValueName { get; set; }
            public string exposed { get; set; }
            public string editable { get; set; }
        }

        public class CoupangProductContent
        {
            public string contentsType { get; set; }
            public CoupangProductContentDetail[] contentDetails { get; set; }
        }

        public class CoupangProductContentDetail
        {
            public string content { get; set; }
            public string detailType { get; set; }
        }

        public class CoupangProductRequiredDocument
        {
            public string templateName { get; set; }
            public string documentPath { get; set; }
            public string vendorDocumentPath { get; set; }
        }
        #endregion

        #region 발주서 조회 클래스
        /// <summary>
        /// Order-sheet reply used by both the list search and the single-order search.
        /// </summary>
        public class GetCoupangOrderSheetsResponse : CoupangApiBaseResponse2
        {
            public CoupangOrderSheet[] data { get; set; }

            public string nextToken { get; set; }
        }

        /// <summary>
        /// Order sheet; its nested orderer, receiver, orderItems and overseaShippingInfoDto are
        /// flattened into columns by SetOrderSheetsData or SetOrderSheetDetailData.
        /// </summary>
        public class CoupangOrderSheet
        {
            /// <summary>
            /// 배송번호
            /// </summary>
            public Int64 shipmentBoxId { get; set; }

            /// <summary>
            /// 주문번호
            /// </summary>
            public Int64 orderId { get; set; }

            /// <summary>
            /// 주문접수일
            /// </summary>
            public string orderedAt { get; set; }

            /// <summary>
            /// 발주자 데이터
            /// </summary>
            public CoupangOrderer orderer { get; set; }

            /// <summary>
            /// 결제완료일
            /// </summary>
            public string paidAt { get; set; }

            /// <summary>
            /// 발주서 상태
            /// </summary>
            public string status { get; set; }

            /// <summary>
            /// 배송비 구매자 결제 금액
            /// </summary>
            public Int64 shippingPrice { get; set; }

            /// <summary>
            /// 도서산간 추가배송비
            /// </summary>
            public Int64 remotePrice { get; set; }

            /// <summary>
            /// 도서산간 추가비용 유무(추가배송비 발생한 경우 true)
            /// </summary>
            public bool remoteArea { get; set; }

            /// <summary>
            /// 택배사 배송메시지
            /// </summary>
            public string parcelPrintMessage { get; set; }

            /// <summary>
            /// 분리배송 유무
            /// </summary>
            public bool splitShipping { get; set; }

            /// <summary>
            /// 분리배송(판매자 직접 호출 사용불가)
            /// </summary>
            public bool ableSplitShipping { get; set; }

            /// <summary>
            /// 받는이
            /// </summary>
            public CoupangReceiver receiver { get; set; }

            /// <summary>
            /// 구매할 상품의 옵션 정보(배열)
            /// </summary>
            public CoupangOrderItem[] orderItems { get; set; }

            /// <summary>
            /// 해외 배송대행지 전용 정보(해외직구상품의 배송비, 관부가세를 납부하는 개인통관고유번호와 구매자 연락처)
            /// </summary>
            public CoupangOverseaShippingInfoDto overseaShippingInfoDto { get; set; }

            /// <summary>
            /// 배송회사명
            /// </summary>
            public string deliveryCompanyName { get; set; }

            /// <summary>
            /// 송장번호
            /// </summary>
            public string invoiceNumber { get; set; }

            /// <summary>
            /// 배송중 처리 일시
            /// </summary>
            public string inTrasitDateTime { get; set; }

            /// <summary>
            /// 배송완료일
            /// </summary>
            public string deliveredDate { get; set; }

            /// <summary>
            /// 송장 입력 수단
            /// </summary>
            public string refer { get; set; }

            /// <summary>
            /// 배송 유형 (THIRD_PARTY 인 경우 배송회사명을 사용)
            /// </summary>
            public string shipmentType { get; set; }
        }

        /// <summary>
        /// Copied into the ordererName, ordererEmail, ordererSafeNumber and ordererNumber columns.
        /// </summary>
        public class CoupangOrderer
        {
            /// <summary>
            /// 주문자명
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// 주문자 이메일
            /// </summary>
            public string email { get; set; }

            /// <summary>
            /// 안심번호
            /// </summary>
            public string safeNumber { get; set; }

            /// <summary>
            /// 주문자 연락처
            /// </summary>
            public string ordererNumber { get; set; }
        }

        /// <summary>
        /// Copied into the receiver columns, with addr1 and addr2 also joined into receiverAdd.
        /// </summary>
        public class CoupangReceiver
        {
            /// <summary>
            /// 수령자명
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// 수령자 안심번호
            /// </summary>
            public string safeNumber { get; set; }

            /// <summary>
            /// 수령자 연락처
            /// </summary>
            public string receiverNumber { get; set; }

            /// <summary>
            /// 수령자 주소
            /// </summary>
            public string addr1 { get; set; }

            /// <summary>
            /// 수령자 상세주소
            /// </summary>
            public string addr2 { get; set; }

            /// <summary>
            /// 수령자 우편번호
            /// </summary>
            public string postCode { get; set; }
        }

        /// <summary>
        /// Order item; orderPrice, discountPrice, shippingCount, cancelCount and holdCountForCancel
        /// are totaled per sheet in SetOrderSheetsData.
        /// </summary>
        public class CoupangOrderItem
        {
            /// <summary>
            /// 업체상품옵션 리스트ID
            /// </summary>
            public Int64 vendorItemPackageId { get; set; }

            /// <summary>
            /// 업체상품옵션 리스트명
            /// </summary>
            public string vendorItemPackageName { get; set; }

            /// <summary>
            /// 상품id
            /// </summary>
            public Int64 productId { get; set; }

            /// <summary>
            /// 업체상품옵션ID
            /// </summary>
            public Int64 vendorItemId { get; set; }

            /// <summary>
            /// 업체상품옵션명
            /// </summary>
            public string vendorItemName { get; set; }

            /// <summary>
            /// 주문수량
            /// </summary>
            public Int64 shippingCount { get; set; }

            /// <summary>
            /// 상품가격
            /// </summary>
            public Int64 salesPrice { get; set; }

            /// <summary>
            /// 주문금액
            /// </summary>
            public Int64 orderPrice { get; set; }

            /// <summary>
            /// 할인금액
            /// </summary>
            public Int64 discountPrice { get; set; }

            /// <summary>
            /// 즉시할인쿠폰 적용가격
            /// </summary>
            public Int64 instantCouponDiscount { get; set; }

            /// <summary>
            /// 다운로드 쿠폰 적용 가격
            /// </summary>
            public Int64 downloadableCouponDiscount { get; set; }

            /// <summary>
            /// 쿠팡 부담 쿠폰 적용가격
            /// </summary>
            public long coupangDiscount { get; set; }

            /// <summary>
            /// 판매자 옵션코드
            /// </summary>
            public string externalVendorSkuCode { get; set; }

            /// <summary>
            /// 고객 입력텍스트
            /// </summary>
            public string etcInfoHeader { get; set; }

            /// <summary>
            /// 고객입력값
            /// </summary>
            public string etcInfoValue { get; set; }

            /// <summary>
            /// 고객 입력 텍스트 리스트
            /// </summary>
            public string[] etcInfoValues { get; set; }

            /// <summary>
            /// 등록상품ID
            /// </summary>
            public Int64 sellerProductId { get; set; }

            /// <summary>
            /// 등록상품명
            /// </summary>
            public string sellerProductName { get; set; }

            /// <summary>
            /// 등록상품옵션명
            /// </summary>
            public string sellerProductItemName { get; set; }

            /// <summary>
            /// 대표상품옵션명
            /// </summary>
            public string firstSellerProductItemName { get; set; }

            /// <summary>
            /// 취소수량
            /// </summary>
            public Int64 cancelCount { get; set; }

            /// <summary>
            /// 취소예정수량
            /// </summary>
            public Int64 holdCountForCancel { get; set; }

            /// <summary>
            /// 분리배송 출고예정일 ex)yyyy-mm-dd
            /// </summary>
            public string estimatedShippingDate { get; set; }

            /// <summary>
            /// 출고예정일 ex)yyyy-mm-dd
            /// </summary>
            public string plannedShippingDate { get; set; }

            /// <summary>
            /// 송장업로드일 ex)yyyy-mm-dd
            /// </summary>
            public string invoiceNumberUploadDate { get; set; }

            /// <summary>
            /// 추가상품정보
            /// </summary>
            public Dictionary<string, object> extraProperties { get; set; }

            /// <summary>
            /// 할인 표시 여부
            /// </summary>
            public bool pricingBadge { get; set; }

            /// <summary>
            /// 중고상품여부
            /// </summary>
            public bool usedProduct { get; set; }

            /// <summary>
            /// 구매확정일시 ex)yyyy/MM/dd HH:mm:ss
            /// </summary>
            public string confirmDate { get; set; }

            /// <summary>
            /// 배송비 지불옵션
            /// </summary>
            public string deliveryChargeTypeName { get; set; }

            /// <summary>
            /// 묶음상위 업체상품옵션ID
            /// </summary>
            public Int64 upBundleVendorItemId { get; set; }

            /// <summary>
            /// 묶음상위 업체상품옵션명
            /// </summary>
            public string upBundleVendorItemName { get; set; }

            /// <summary>
            /// 묶음 크기
            /// </summary>
            public Int64 upBundleSize { get; set; }

            /// <summary>
            /// 묶음상위옵션 포함여부
            /// </summary>
            public bool upBundleItem { get; set; }

            /// <summary>
            /// 현재 주문건 취소 여부
            /// </summary>
            public bool canceled { get; set; }
        }

        /// <summary>
        /// 해외 배송대행지 전용 정보(해외직구상품의 배송비, 관부가세를 납부하는 개인통관고유번호와 구매자 연락처)
        /// </summary>
        public class CoupangOverseaShippingInfoDto
        {
            /// <summary>
            /// 개인통관 고유번호
            /// </summary>
            public string personalCustomsClearanceCode { get; set; }

            /// <summary>
            /// 관세청 실명인증 정보
            /// </summary>
            public string orderersSsn { get; set; }

            /// <summary>
            ///  해외배송대행 주문자 연락처
            /// </summary>
            public string ordererPhoneNumber { get; set; }
        }
        #endregion

        #region 상품준비중 처리 클래스
        /// <summary>
        /// Reply to the product-preparing acknowledgement; its data holds the per-box list.
        /// </summary>
        public class CoupangOrderSheetReadyResponse : CoupangApiBaseResponse2
        {
            public CoupangOrderSheetResponse data { get; set; }
        }

        /// <summary>
        /// responseList holds the per-box outcomes and is what UpdateOrderSheetReady returns as a
        /// table.
        /// </summary>
        public class CoupangOrderSheetResponse
        {
            public long responseKey { get; set; }

            public int responseCode { get; set; }

            public string responseMessage { get; set; }

            public CoupangOrderSheetResult[] responseList { get; set; }
        }

        /// <summary>
        /// One box's outcome; succeed and retryRequired tell a caller which boxes need another
        /// attempt.
        /// </summary>
        public class CoupangOrderSheetResult
        {
            public long shipmentBoxId { get; set; }

            public bool succeed { get; set; }

            public string resultCode { get; set; }

            public string resultMessage { get; set; }

            public bool retryRequired { get; set; }
        }

        /// <summary>
        /// Request body for the acknowledgement; it inherits the envelope fields so one JSON object
        /// carries both.
        /// </summary>
        public class CoupangOrderSheetReady : CoupangApiBaseRequestData
        {
            public string vendorId { get; set; }

            public string[] shipmentBoxIds { get; set; }
        }
        #endregion

        #region 송장 업로드 클래스
        /// <summary>
        /// One invoice line; AddOrderSheetInvoices and UpdateOrderSheetInvoices fill it from table
        /// columns of the same names.
        /// </summary>
        public class CoupangOrderSheetInvoiceApplyData
        {
            /// <summary>
            /// 배송번호
            /// </summary>
            public Int64 shipmentBoxId { get; set; }

            /// <summary>
            /// 주문번호
            /// </summary>
            public Int64 orderId { get; set; }

            /// <summary>
            /// 택배사코드
            /// </summary>
            public string deliveryCompanyCode { get; set; }

            /// <summary>
            /// 운송장번호
            /// </summary>
            public string invoiceNumber { get; set; }

            /// <summary>
            /// 업체상품옵션ID
            /// </summary>
            public Int64 vendorItemId { get; set; }
            /// <summary>
            /// 분리배송여부
            /// </summary>
            public bool splitShipping { get; set; }
            /// <summary>
            ///  사전구매여부
            /// </summary>
            public bool preSplitShipped { get; set; }
            /// <summary>
            ///  분리배송 출고예정일
            /// </summary>
            public string estimatedShippingDate { get; set; }
        }

        /// <summary>
        /// Invoice request body and envelope in one object.
        /// </summary>
        public class CoupangOrderSheetInvoicesRequest : CoupangApiBaseRequestData
        {
            /// <summary>
            /// 업체 ID
            /// </summary>
            public string vendorId { get; set; }
            /// <summary>
            /// 송장정보 목록
            /// </summary>
            public CoupangOrderSheetInvoiceApplyData[] orderSheetInvoiceApplyDtos { get; set; }
        }

        /// <summary>
        /// Reply to invoice create or update; data.responseList is returned as a table.
        /// </summary>
        public class CoupangOrderSheetIvoicesResponse : CoupangApiBaseResponse2
        {
            public CoupangOrderSheetInvoiceResponseResult data { get; set; }
        }

        public class CoupangOrderSheetInvoiceResponseResult
        {
            /// <summary>
            /// 요청 결과에 따른 응답 값
            /// </summary>
            public int responseCode { get; set; }

            /// <summary>
            /// 요청 결과 메시지
            /// </summary>
            public string responseMessage { get; set; }
            /// <summary>
            /// 송장업로드 결과
            /// </summary>
            public CoupangOrderSheetInvoiceResult[] responseList { get; set; }
        }

        /// <summary>
        /// One box's invoice outcome, returned row by row to the caller.
        /// </summary>
        public class CoupangOrderSheetInvoiceResult
        {
            /// <summary>
            /// 배송번호
            /// </summary>
            public Int64 shipmentBoxId { get; set; }
            /// <summary>
            /// 송장 업로드 완료 여부
            /// </summary>
            public bool succeed { get; set; }
            /// <summary>
            /// 오류 코드
            /// </summary>
            public string resultCode { get; set; }
            /// <summary>
            /// 오류 메시지
            /// </summary>
            public string resultMessage { get; set; }
            /// <summary>
            /// 요청 재시도가 필요한지 여부
            /// </summary>
            public bool retryRequired { get; set; }
        }
        #endregion

        #region 출고중지완료 관련 API
        /// <summary>
        /// Private payload for the stopped-shipment call; it inherits the envelope so
        /// SetCoupangApiBaseData can stamp it.
        /// </summary>
        private class StoppedShipmentData : CoupangApiBaseRequestData
        {
            //벤더ID
            public string vendorId { get; set; }
            /// <summary>
            /// 접수번호
            /// </summary>
            public long receiptId { get; set; }
            /// <summary>
            /// 반품 취소수량
            /// </summary>
            public long cancelCount { get; set; }
        }

        /// <summary>
        /// Private payload for the completed-shipment call, stamped the same way.
        /// </summary>
        private class CompletedShipmentData : CoupangApiBaseRequestData
        {
            //벤더ID
            public string vendorId { get; set; }
            /// <summary>
            /// 접수번호
            /// </summary>
            public long receiptId { get; set; }
            /// <summary>
            /// 택배사 코드
            /// </summary>
            public string deliveryCompanyCode { get; set; }
            /// <summary>
            /// 송장번호
            /// </summary>
            public string invoiceNumber { get; set; }
        }
        #endregion
        #region 반품 및 환불 관련 주문 API 클래스
        public class CoupangReturnsSearchResponse : CoupangApiBaseResponse2
        {
            public CoupangReturnResponseData[] data { get; set; }
        }

        /// <summary>
        /// Cancel or return request; returnItems stays an object cell in CancelSearch's table and
        /// is flattened by CancelItemsSearch.
        /// </summary>
        public class CoupangReturnResponseData
        {
            /// <summary>
            /// 반품 접수번호
            /// </summary>
            public long receiptId { get; set; }

            /// <summary>
            /// 주문번호
            /// </summary>
            public long orderId { get; set; }

            /// <summary>
            /// 결제번호
            /// </summary>
            public long paymentId { get; set; }

            /// <summary>
            /// 반품 유형
            /// </summary>
            public string receiptType { get; set; }

            /// <summary>
            /// 접수상태
            /// </summary>
            public string receiptStatus { get; set; }

            /// <summary>
            /// 접수 생성 일시
            /// </summary>
            public string createdAt { get; set; }

            /// <summary>
            ///  최종 수정 일시
            /// </summary>
            public string modifiedAt { get; set; }

            /// <summary>
            ///  주문자명
            /// </summary>
            public string requesterName { get; set; }

            /// <summary>
            /// 주문자 전화번호
            /// </summary>
            public string requesterPhoneNumber { get; set; }

            /// <summary>
            /// 주문자 실 전화번호
            /// </summary>
            public string requesterRealPhoneNumber { get; set; }

            /// <summary>
            /// 주문자 주소
            /// </summary>
            public string requesterAddress { get; set; }

            /// <summary>
            /// 주문자 상세주소
            /// </summary>
            public string requesterAddressDetail { get; set; }

            /// <summary>
            /// 주문자 우편번호
            /// </summary>
            public string requesterZipCode { get; set; }

            /// <summary>
            /// 취소사유 대분류
            /// </summary>
            public string cancelReasonCategory1 { get; set; }

            /// <summary>
            /// 취소사유 소분류
            /// </summary>
            public string cancelReasonCategory2 { get; set; }

            /// <summary>
            /// 취소사유 텍스트
            /// </summary>
            public string cancelReason { get; set; }

            /// <summary>
            /// 취소수량
            /// </summary>
            public long cancelCountSum { get; set; }

            /// <summary>
            /// 반품배송 ID
            /// </summary>
            public long returnDeliveryId { get; set; }

            /// <summary>
            ///  반품배송 방식
            /// </summary>
            public string returnDeliveryType { get; set; }

            /// <summary>
            /// 출고중지 해제 상태
            /// </summary>
            public string releaseStopStatus { get; set; }

            /// <summary>
            /// 동봉금액
            /// </summary>
            public long enclosePrice { get; set; }

            /// <summary>
            /// 귀책 대상 COUPANG, MERCHANT, MANUAL, COUPANG_FT, UNKNOWN
            /// </summary>
            public string faultByType { get; set; }

            /// <summary>
            /// 환불선처리 여부
            /// </summary>
            public bool preRefund { get; set; }

            /// <summary>
            /// 완료 확인 유형
            /// </summary>
            public string completeConfirmType { get; set; }

            /// <summary>
            /// 완료 확인 일시 ex) yyyy-MM-dd HH:mm:ss
            /// </summary>
            public string completeConfirmDate { get; set; }

            /// <summary>
            /// returnItems 반품 접수된 구매항목 리스트
            /// </summary>
            public CoupangReturnItem[] returnItems { get; set; }

            /// <summary>
            /// <see cref="CoupangReturnDeliveryDtos"/>
            /// </summary>
            public CoupangReturnDeliveryDtos returnDeliveryDtos { get; set; }

            /// <summary>
            ///  취소,반품사유코드
            /// </summary>
            public string reasonCode { get; set; }

            /// <summary>
            /// 취소,반품사유코드 텍스트
            /// </summary>
            public string reasonCodeText { get; set; }

            /// <summary>
            ///  반품배송비 - 부과금액
            /// </summary>
            public long returnShippingCharge { get; set; }

            public string nextToken { get; set; }
        }

        /// <summary>
        /// Item of a cancel or return request; the tables CancelItemsSearch returns have exactly
        /// these columns.
        /// </summary>
        public class CoupangReturnItem
        {
            /// <summary>
            /// 업체상품옵션 리스트ID
            /// </summary>
            public long vendorItemPackageId { get; set; }

            /// <summary>
            /// 업체상품옵션 리스트명
            /// </summary>
            public string vendorItemPackageName { get; set; }

            /// <summary>
            /// 업체상품옵션ID
            /// </summary>
            public long vendorItemId { get; set; }

            /// <summary>
            /// 업체상품옵션명
            /// </summary>
            public string vendorItemName { get; set; }
            /// <summary>
            /// 취소수량
            /// </summary>
            public long cancelCount { get; set; }

            /// <summary>
            /// 결제수량
            /// </summary>
            public long purchaseCount { get; set; }

            /// <summary>
            /// 배송번호
            /// </summary>
            public long shipmentBoxId { get; set; }
            /// <summary>
            /// 등록상품 Id
            /// </summary>
            public long sellerProductId { get; set; }
            /// <summary>
            /// 등록상품명
            /// </summary>
            public string sellerProductName { get; set; }

            /// <summary>
            /// 출고중지 상태
            /// </summary>
            public string releaseStatus { get; set; }

            /// <summary>
            /// 출고중지완료처리 한 계정
            /// </summary>
            public string cancelCompleteUser { get; set; }
        }

        /// <summary>
        ///  반품배송방식 및 송장 정보
        /// </summary>
        public class CoupangReturnDeliveryDtos
        {
            /// <summary>
            /// 택배사 코드
            /// </summary>
            public string deliveryCompanyCode { get; set; }
            /// <summary>
            /// 반품운송장 번호
            /// </summary>
            public string deliveryInvoiceNo { get; set; }
        }
        #endregion

        #region 상품문의 관련 API 클래스
        public class CoupangProductInquiryResponse : CoupangApiBaseResponse2
        {
            public CoupangProductInquiryData data { get; set; }
        }

        /// <summary>
        /// content and pagination are read by ProductInquiriesSearch.
        /// </summary>
        public class CoupangProductInquiryData
        {
            /// <summary>
            /// 상품문의 리스트
            /// </summary>
            public CoupangProductInquiry[] content { get; set; }

            /// <summary>
            /// 상품문의 페이지 정보
            /// </summary>
            public CoupangPagination pagination { get; set; }
        }

        /// <summary>
        /// 상품문의 개별 정보
        /// </summary>
        public class CoupangProductInquiry
        {
            /// <summary>
            /// 문의번호
            /// </summary>
            public long inquiryId { get; set; }

            /// <summary>
            /// 상품번호
            /// </summary>
            public long productId { get; set; }

            /// <summary>
            /// 등록상품번호
            /// </summary>
            public long sellerProductId { get; set; }

            /// <summary>
            /// 등록상품옵션번호
            /// </summary>
            public long sellerItemId { get; set; }

            /// <summary>
            /// 업체상품번호
            /// </summary>
            public long vendorItemId { get; set; }

            /// <summary>
            /// 문의 텍스트
            /// </summary>
            public string content { get; set; }

            /// <summary>
            /// 문의일시
            /// </summary>
            public string inquiryAt { get; set; }

            /// <summary>
            /// 관련 주문번호 배열
            /// </summary>
            public List<long> orderIds { get; set; }

            /// <summary>
            /// 문의자 이메일
            /// </summary>
            public string buyerEmail { get; set; }

            /// <summary>
            /// 답변 목록
            /// </summary>
            public CoupangProductInquiryComment[] commentDtoList { get; set; }
        }
        
        /// <summary>
        /// Answer of a product inquiry; counted into commentCnt and listed by
        /// GetProductInquiryComments.
        /// </summary>
        public class CoupangProductInquiryComment
        {
            /// <summary>
            /// 문의덧글번호
            /// </summary>
            public long inquiryCommentId { get; set; }

            /// <summary>
            /// 문의번호
            /// </summary>
            public long inquiryId { get; set; }

            /// <summary>
            /// 문의답변텍스트
            /// </summary>
            public string content { get; set; }

            /// <summary>
            /// 답변일시
            /// </summary>
            public string inquiryCommentAt { get; set; }
        }

        /// <summary>
        /// Reply request body plus envelope.
        /// </summary>
        public class CoupangProductInquiryRepliceData : CoupangApiBaseRequestData
        {
            /// <summary>
            /// 문의답변텍스트
            /// </summary>
            public string content { get; set; }

            /// <summary>
            /// 업체 ID
            /// </summary>
            public string vendorId { get; set; }

            /// <summary>
            /// 담당자명
            /// </summary>
            public string replyBy { get; set; }
        }
        #endregion

        #region 고객센터 상담 문의 클래스
        public class CoupangCallCenterInquirySearchResponse : CoupangApiBaseResponse2
        {
            public CoupangCallCenterInquiryData data { get; set; }
        }

        /// <summary>
        /// content and pagination are read by CallCenterInquiriesSearch.
        /// </summary>
        public class CoupangCallCenterInquiryData
        {
            /// <summary>
            /// 상담문의 리스트
            /// </summary>
            public CoupangCallCenterInquiry[] content { get; set; }

            /// <summary>
            /// 상담문의 페이지 정보
            /// </summary>
            public CoupangPagination pagination { get; set; }
        }

        /// <summary>
        /// Call-center inquiry; vendorItemId is a list, joined into vendorItemIds, and replies are
        /// counted into answerCnt.
        /// </summary>
        public class CoupangCallCenterInquiry
        {
            /// <summary>
            /// 문의 ID
            /// </summary>
            public long inquiryId { get; set; }

            /// <summary>
            /// 문의 처리 상태
            /// </summary>
            public string inquiryStatus { get; set; }

            /// <summary>
            /// 업체 상담 상태
            /// </summary>
            public string csPartnerCounselingStatus { get; set; }

            /// <summary>
            /// 업체 상품 ID
            /// </summary>
            public List<long> vendorItemId { get; set; }

            /// <summary>
            /// 상품명
            /// </summary>
            public string itemName { get; set; }

            /// <summary>
            /// 문의 텍스트
            /// </summary>
            public string content { get; set; }

            /// <summary>
            /// 답변일시
            /// </summary>
            public string answeredAt { get; set; }

            /// <summary>
            /// 답변 목록
            /// </summary>
            public CoupangCallCenterInquiryAnswer[] replies { get; set; }

            /// <summary>
            /// 문의일시
            /// </summary>
            public string inquiryAt { get; set; }

            /// <summary>
            /// 주문자 이메일
            /// </summary>
            public string buyerEmail { get; set; }

            /// <summary>
            /// 주문자 연락처 (안심번호)
            /// </summary>
            public string buyerPhone { get; set; }

            /// <summary>
            /// 주문 ID
            /// </summary>
            public long orderId { get; set; }

            /// <summary>
            /// 주문일시
            /// </summary>
            public string orderDate { get; set; }

            /// <summary>
            /// 상담분류
            /// </summary>
            public string receiptCategory { get; set; }

            /// <summary>
            /// 판매시작일
            /// </summary>
            public string saleStartedAt { get; set; }

            /// <summary>
            /// 판매종료일
            /// </summary>
            public string saleEndedAt { get; set; } 
        }
        
        /// <summary>
        /// parentAnswerId is text in this reply model, while AddCallCenterInquiryAnswerData sends
        /// it as a long.
        /// </summary>
        public class CoupangCallCenterInquiryAnswer
        {
            /// <summary>
            /// 답변 ID
            /// </summary>
            public long answerId { get; set; }

            /// <summary>
            /// 상위답변 ID
            /// </summary>
            public string parentAnswerId { get; set; }

            /// <summary>
            /// 외부채널 처리 상태
            /// </summary>
            public string partnerTransferStatus { get; set; }

            /// <summary>
            /// 외부채널 처리 완료 사유
            /// </summary>
            public string partnerTransferCompleteReason { get; set; }

            /// <summary>
            /// 답변 유형
            /// </summary>
            public string answerType { get; set; }

            /// <summary>
            /// 주문자 응답 필요 여부
            /// </summary>
            public bool needAnswer { get; set; }

            /// <summary>
            /// 업체명
            /// </summary>
            public string receptionistName { get; set; }

            /// <summary>
            /// 담당자명
            /// </summary>
            public string receptionist { get; set; }

            /// <summary>
            /// 답변일시
            /// </summary>
            public string replyAt { get; set; }

            /// <summary>
            /// 답변 텍스트
            /// </summary>
            public string content { get; set; }
        }

        /// <summary>
        /// Answer request body plus envelope; inquiryId is text here.
        /// </summary>
        public class AddCallCenterInquiryAnswerData : CoupangApiBaseRequestData
        {
            /// <summary>
            /// 업체 ID
            /// </summary>
            public string vendorId { get; set; }

            /// <summary>
            /// 업체 문의 ID
            /// </summary>
            public string inquiryId { get; set; }

            /// <summary>
            /// 문의답변텍스트
            /// </summary>
            public string content { get; set; }

            /// <summary>
            /// 담당자명
            /// </summary>
            public string replyBy { get; set; }

            /// <summary>
            /// 상위답변ID
            /// </summary>
            public long parentAnswerId { get; set; }
        }
        
        /// <summary>
        /// Confirm request body plus envelope; only confirmBy is added.
        /// </summary>
        public class CoupangCallCenterInquiryConfirmData : CoupangApiBaseRequestData
        {
            /// <summary>
            /// 담당자명
            /// </summary>
            public string confirmBy { get; set; }
        }
        #endregion
        #endregion
    }
}
