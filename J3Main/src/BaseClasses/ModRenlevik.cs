/*
 * Talks to a medical-device supply reporting service and parses scanned UDI barcodes, keeping
 * every result in public fields of one shared instance. ObtainIdandPw reads the stored login pair,
 * ObtainAccessToken caches a bearer token in MdeqauthInfo, and the partner, product,
 * reimbursement-code and report calls send that token; a reply containing "401" clears it so the
 * next token call fetches a new one. ReadUDI splits a scan into DI and PI and fills the m_ fields,
 * checking them with CheckUDI against the product_m usage flags, then with BackReadUDI, then
 * through a manual entry window. ReportRegister builds its request body from those fields, and
 * ReportDel and ReportComplete act on the registered statement.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Text = System.Text;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Results are exposed as public fields and properties rather than as return values, so a
    /// caller reads them right after the call that filled them, and the next call of the same kind
    /// overwrites them. The methods that open windows create WPF windows and set Owner to the
    /// application's main window, so they must run on the UI thread; most methods also show message
    /// boxes themselves instead of reporting errors to the caller.
    /// </summary>
    public class ModRenlevik
    {

        /// <summary>
        /// Lazy gives a single shared instance created on first use. All parse and report state
        /// lives on it, so concurrent users would share the same fields.
        /// </summary>
        private static readonly Lazy<ModRenlevik> instance = new Lazy<ModRenlevik>(() =>
        {
            return new ModRenlevik();
        });
        /// <summary>
        /// Every caller reaches the same object through this property. The private constructor
        /// below leaves the Lazy factory as the only place an instance is created, and Lazy's
        /// default thread-safety mode runs that factory at most once even when several threads ask
        /// at the same moment.
        /// </summary>
        public static ModRenlevik Instance { get { return instance.Value; } }
        /// <summary>
        /// Null until ObtainAccessToken succeeds, and set back to null whenever a data call finds
        /// "401" in an error body. The bearer calls read access_token from it while building the
        /// request, before their try blocks, so calling them while it is null throws
        /// NullReferenceException straight to the caller instead of showing a message.
        /// </summary>
        public RenlevikAuthInfo MdeqauthInfo { get; private set; }
        /// <summary>
        /// 강제로 UDI가져올때
        /// </summary>
        public RenlevikUDICodeInfo RenlevikUDIcodeinfo { get; private set; }
        /// <summary>
        /// UDI 여러개 일때
        /// </summary>
        public RenlevikUDICodeInfo[] RenlevikUDIcodeinfoArray { get; private set; }
        public RenlevikReportInfo Mdeqreportinfo { get; set; }
        /// <summary>
        /// These m_ strings hold the parts of the last scan parsed by ReadUDI. An empty string
        /// means the part was not found, and CheckUDI treats only the empty string as missing, so
        /// any non-empty value counts as present whatever it contains.
        /// </summary>
        public string m_lotno = string.Empty;
        public string m_itemseq = string.Empty;
        public string m_manufym = string.Empty;
        public string m_timelimit = string.Empty;
        public string m_result = string.Empty;
        /// <summary>
        /// Set to "GS1", "HIBCC" or "ISBT_128" by the prefix tests in ReadUDI. It stays empty for
        /// input shorter than 16 characters, for input starting with "(01)" and for input that
        /// matches no prefix; the later branches use that emptiness to skip the type-specific
        /// parsing.
        /// </summary>
        public string m_UDIType = string.Empty;
        /// <summary>
        /// m_UDI_Di is the device identifier used by CheckUDI, the product_m lookup and the
        /// udiDiCode member of ReportRegister's body. m_UDI_Pi, below, is the production part after
        /// it, and every positional rule in ReadUDI and BackReadUDI indexes into that string.
        /// </summary>
        public string m_UDI_Di = string.Empty;
        public string m_UDI_Pi = string.Empty;
        /// <summary>
        /// Keeps the scanned text exactly as passed to ReadUDI, brackets and slashes included,
        /// while m_result holds whatever form the branch that finished the parse chose.
        /// </summary>
        public string m_UDI = string.Empty;
        /// <summary>
        /// Filled only by BackReadUDI with the part of the PI that remains once the trailing date
        /// pairs are cut off; the lot and serial are then taken from this text.
        /// </summary>
        public string m_UDI_1021 = string.Empty;
        public string m_UDI_1117 = string.Empty;
        /// <summary>
        /// Only ReportRegister writes this text, and nothing shown clears it, so after a false
        /// return it describes the most recent failure that set it; on a 401, or on a non-200
        /// success status, it still holds whatever an earlier failure left.
        /// </summary>
        public string Errmsg = string.Empty;
        /// <summary>
        /// Replaced by ObtainSuplyCont only when the report-summary request returns 200; on an
        /// error the earlier list stays in place.
        /// </summary>
        public ReportRoot reportlist;
        /// <summary>
        /// Holds the single partner matched by either Obtainbcnc overload. The code-lookup overload
        /// sets it to null before searching, while the tax-number overload only overwrites it when
        /// the reply holds a match, so after a failed tax-number search it may still hold an
        /// earlier partner.
        /// </summary>
        public RenlevikCustinfo Mdeqcustinfo { get; private set; }
        /// <summary>
        /// The page of partners most recently fetched by the code-lookup overload. After a
        /// multi-page search it holds the last page read, which is the matching page when a match
        /// was found.
        /// </summary>
        public RenlevikCustinfo[] MdeqcustinfoArray { get; private set; }
        /// <summary>
        /// Filled by a successful ReportRegister with the registered line's sequence and statement
        /// values, both as strings.
        /// </summary>
        public RenlevikResultInfo MdeqresultInfo { get; private set; }
        /// <summary>
        /// Candidate lot and serial values built side by side by BackReadUDI, one pair per possible
        /// cut of the lot/serial text. Index i of one array belongs with index i of the other, and
        /// both arrays are handed to the entry window when there is more than one pair.
        /// </summary>
        public string[] m_alotno;
        public string[] m_aitemseq;
        /// <summary>
        /// Filled by ObtainbcncAll with the first page of partners and the total the server
        /// reports.
        /// </summary>
        public CustRoot custlist;
        public RenlevikRcperSalarys Mdeqrcpersalarys { get; private set; }

        /// <summary>
        /// Private, so the Instance property is the only way to obtain the object.
        /// </summary>
        private ModRenlevik()
        {

        }

        /// <summary>
        /// 보안접근키를 가져오는 함수
        /// </summary>
        /// <param name="_clientId"></param>
        /// <param name="_clientSecret"></param>
        /// <returns></returns>
        public bool ObtainAccessToken(string _clientId, string _clientSecret, bool _check_yn = false)
        {
            // A cached token is reused until its locally computed expiry, unless _check_yn forces
            // a new request, which checks the credentials again.
            if (MdeqauthInfo != null &&
                    MdeqauthInfo.expires_end > DateTime.Now &&
                    !_check_yn)
            {
                return true;
            }
            // The setting is stored as text and parsed with Boolean.Parse, which accepts only
            // "True" or "False" in any letter case. Any other stored value throws FormatException
            // outside the try below, so the call fails before a request is built.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    // This changes the protocol setting for the whole process, not just this
                    // request. If it throws, only a message is shown and the request goes ahead
                    // with the previous setting.
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }
            
            // Token endpoint for the client-credentials grant. Unlike the data calls, this request
            // authenticates with the client id and secret rather than a bearer token.
            string url = "https://emedi.mfds.go.kr/api/oauth/token";

            //============== Basic 생성
            string svcinfo = Convert.ToBase64String(Encoding.GetEncoding("UTF-8").GetBytes(_clientId + ":" + _clientSecret));
            //============== parameter pair 생성
            var pair = new List<KeyValuePair<string, string>>();
            pair.Add(new KeyValuePair<string, string>("grant_type", "client_credentials"));
            //=================================
            Text.StringBuilder builder = new Text.StringBuilder();
            // The form body carries only the grant type; the credentials travel in the
            // Authorization header built above.
            builder.Append("grant_type=client_credentials");

            //=================================
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            request.Accept = "application/json;charset=UTF-8";
            // The Basic value is the Base64 form of "id:secret" encoded as UTF-8. Example: id "a"
            // and secret "b" give "a:b", which becomes "YTpi".
            request.Headers.Add("Authorization", string.Format("Basic {0}", svcinfo));

            // ContentLength takes the byte count rather than the string length, which matters once
            // the body holds non-ASCII text; this body is plain ASCII, so both counts are equal
            // here.
            byte[] sendData = UTF8Encoding.UTF8.GetBytes(builder.ToString());
            request.ContentLength = sendData.Length;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(sendData, 0, sendData.Length);
                }

                string strResult = string.Empty;
                // HttpWebRequest.GetResponse throws WebException for 4xx and 5xx replies, so this
                // block only sees other statuses, and the else branch returns false for any
                // success code other than 200, such as 201 or 204.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                // The token reply is parsed and then re-serialised into RenlevikAuthInfo. Only
                // WebException is caught, so a malformed reply throws JsonReaderException to the
                // caller, and MdeqauthInfo then keeps whatever it held before.
                JObject jsonObjectr = JObject.Parse(strResult);
                // Missing keys keep their defaults, so a reply without expires_in gives 0 and an
                // expiry equal to the current time; the cache test at the top then rejects that
                // token on the next call and a new one is requested.
                MdeqauthInfo = JsonConvert.DeserializeObject<RenlevikAuthInfo>(jsonObjectr.ToString());

                // The expiry is measured from when the response is parsed on this machine, so it
                // is slightly later than the server's own clock would give.
                MdeqauthInfo.expires_end = DateTime.Now.AddSeconds(MdeqauthInfo.expires_in);
            }
            catch (WebException ex)
            {
                // ex.Response is null for failures with no HTTP reply, such as DNS or TLS errors.
                // This method alone checks for that. Any body containing "500" is treated as
                // temporary; anything else is treated as bad credentials.
                using (WebResponse response = ex.Response)
                {
                    // Casting a null WebResponse to HttpWebResponse yields null rather than
                    // throwing, which lets the null test below detect a failure that produced no
                    // HTTP reply.
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse != null)
                    {
                        Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                        using (Stream data = response.GetResponseStream())
                        {
                            using (var reader = new StreamReader(data))
                            {
                                // The check is a substring search on the whole body, so a "500"
                                // appearing anywhere in the text counts.
                                if (reader.ReadToEnd().Contains("500"))
                                {
                                    MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                                }
                                else
                                {
                                    MessageBox.Show("통합정보시스템 아이디와 비밀번호를 확인해주세요");
                                }
                                // Both error texts end with false, and the cached token is left as
                                // it was, unlike the 401 handling in the data calls.
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Reached only after a 200 reply was parsed and its local expiry stored.
            return true;
        }

        /// <summary>
        /// 사업자번호 또는 업체명으로 거래처 정보를 가져오는 함수
        /// </summary>
        /// <param name="_c_comp_sn"></param>
        /// <param name="_c_comp_name"></param>
        /// <returns></returns>
        public bool Obtainbcnc(string _c_comp_sn, string _c_comp_name)
        {
            // Same process-wide protocol setting as in ObtainAccessToken. Each method here that
            // sends a request repeats this step before building the request, so changing the
            // setting affects all of them.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }


            // Partner search endpoint; the query string built below is appended to it as plain
            // text.
            string url = "https://emedi.mfds.go.kr/api/v1/company-info/bcnc";
            //============== parameter pair 생성
            //=================================
            Text.StringBuilder builder = new Text.StringBuilder();
            // Only the first match is requested (limit 1). The tax number is sent without hyphens,
            // and the company name is used only when the tax number is empty.
            builder.Append("?offset=1");
            builder.Append("&limit=1");
            // A null tax number passes this comparison and then throws on Replace outside the try,
            // so a caller searching by name passes an empty string. Example: "123-45-67890" is
            // sent as taxNo=1234567890.
            if (_c_comp_sn != "")
            {
                builder.Append("&taxNo=" + _c_comp_sn.Replace("-", ""));
            }
            else
            {
                builder.Append("&companyName=" + _c_comp_name);
            }

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url + builder?.ToString());
            request.Method = "GET";
            request.ContentType = "application/json";
            // The token is read here, outside the try, so this overload needs ObtainAccessToken to
            // have succeeded since the last 401.
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);
            request.Accept = "application/json;charset=UTF-8";
            try
            {
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                        }
                        JObject jsonObjectr = JObject.Parse(strResult);
                        // "[]" means no partner matched.
                        if (jsonObjectr["items"].ToString().Equals("[]"))
                        {
                            return false;
                        }
                        // Cutting off the first and last character removes the JSON array
                        // brackets, so the single element can be deserialized as one object. This
                        // relies on the one-item limit.
                        Mdeqcustinfo = JsonConvert.DeserializeObject<RenlevikCustinfo>(jsonObjectr["items"].ToString().Substring(1, jsonObjectr["items"].ToString().Length - 2));

                        // The items token is rendered with indentation, so the cut text still has
                        // line breaks and spaces around the object, and the deserializer skips
                        // that whitespace. It returns null only when the single element is a JSON
                        // null.
                        if (Mdeqcustinfo == null)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Error handling shared by the data calls: the error body is searched for "500",
                // then "401", and any other text is shown from its first comma-separated part. A
                // failure with no HTTP reply returns false silently.
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return false;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            // On 401 the cached token is dropped, so the next ObtainAccessToken
                            // call fetches a new one instead of reusing it.
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            // The first comma-separated part of the error body is shown with its
                            // first 11 characters dropped. This assumes a body that starts with an
                            // 11-character prefix such as {"message": and it throws on shorter
                            // text.
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 거래처 코드로 거래처 정보를 가져오는 함수
        /// </summary>
        /// <param name="_c_comp_bcnccode"></param>
        /// <param name="_offset"></param>
        /// <returns></returns>
        public bool Obtainbcnc(string _c_comp_bcnccode, int _offset = 1)
        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }


            string url = "https://emedi.mfds.go.kr/api/v1/company-info/bcnc";
            // Cleared first, so a result left over from an earlier lookup cannot be mistaken for a
            // match on this page.
            Mdeqcustinfo = null;
            //============== parameter pair 생성
            //=================================
            Text.StringBuilder builder = new Text.StringBuilder();
            // Each recursive call asks for the next page, so _offset works as a page number
            // starting at 1 rather than an item offset. A call to Obtainbcnc with one string binds
            // to this overload through the default, while two strings bind to the tax-number/name
            // overload.
            builder.Append(string.Format("?offset={0}", _offset));
            builder.Append("&limit=100");

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url + builder?.ToString());
            request.Method = "GET";
            request.ContentType = "application/json";
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);
            request.Accept = "application/json;charset=UTF-8";
            try
            {
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                        }
                        JObject jsonObjectr = JObject.Parse(strResult);
                        if (jsonObjectr["items"].ToString().Equals("[]"))
                        {
                            return false;
                        }
                        // A one-item page is matched by code in the same way as a larger page.
                        if (jsonObjectr["items"].Count() == 1)
                        {
                            // The one-item page is unwrapped the same way as in the tax-number
                            // overload, then stored as a one-element array so the page-size test
                            // further down works for both shapes.
                            MdeqcustinfoArray = new RenlevikCustinfo[] { JsonConvert.DeserializeObject<RenlevikCustinfo>(jsonObjectr["items"].ToString().Substring(1, jsonObjectr["items"].ToString().Length - 2)) };
                            if (MdeqcustinfoArray[0].bcncCode.Equals(_c_comp_bcnccode))
                            {
                                Mdeqcustinfo = MdeqcustinfoArray[0];
                            }
                        }
                        else if (jsonObjectr["items"].Count() > 1)
                        {
                            MdeqcustinfoArray = new RenlevikCustinfo[jsonObjectr["items"].Count()];
                            // Every item on the page is compared, and a later item with the same
                            // code replaces an earlier match, so with duplicate codes the last one
                            // on the page wins.
                            for (int i = 0; i < jsonObjectr["items"].Count(); i++)
                            {
                                MdeqcustinfoArray[i] = JsonConvert.DeserializeObject<RenlevikCustinfo>(jsonObjectr["items"][i].ToString());

                                if (MdeqcustinfoArray[i].bcncCode.Equals(_c_comp_bcnccode))
                                {
                                    Mdeqcustinfo = MdeqcustinfoArray[i];
                                }
                            }
                        }

                        if (Mdeqcustinfo == null)
                        {
                            // A full page of 100 means there may be more pages, so the next offset
                            // is searched recursively. Example: with 250 partners, offsets 1, 2
                            // and 3 are tried.
                            if (MdeqcustinfoArray.Length == 100)
                            {
                                // If a deeper page matches, that call has already set Mdeqcustinfo
                                // and true is passed straight up. Each level adds one nested
                                // request, so a code on page 4 costs four requests, and a final
                                // page of exactly 100 leads to one more request that sees "[]" and
                                // returns false.
                                if (Obtainbcnc(_c_comp_bcnccode, _offset + 1))
                                {
                                    return true;
                                }
                            }

                            // Only the outermost call reports "not found", so a recursive search
                            // shows one message rather than one per page.
                            if (_offset == 1)
                            {
                                MessageBox.Show("통합정보시스템 데이터베이스에서 해당 코드를 찾지 못했습니다.");
                            }
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return false;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads only the first page of up to 100 partners into custlist. totalElements tells the
        /// caller how many exist in total.
        /// </summary>
        public bool ObtainbcncAll()
        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }


            string url = "https://emedi.mfds.go.kr/api/v1/company-info/bcnc";
            //============== parameter pair 생성
            //=================================
            Text.StringBuilder builder = new Text.StringBuilder();
            // Only offset 1 with limit 100 is requested, so partners beyond the first hundred are
            // not loaded here, while CustRoot.totalElements still reports the full count.
            builder.Append("?offset=1");
            builder.Append("&limit=100");

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url + builder?.ToString());
            request.Method = "GET";
            request.ContentType = "application/json";
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);
            request.Accept = "application/json;charset=UTF-8";
            try
            {
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                        }
                        JObject jsonObjectr = JObject.Parse(strResult);
                        // The whole reply, not just items, is bound, so totalElements and the item
                        // list arrive together in custlist.
                        custlist = JsonConvert.DeserializeObject<CustRoot>(jsonObjectr.ToString());
                        return true;
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return false;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a DI code and leaves the chosen product in RenlevikUDIcodeinfo. One match is
        /// taken directly, several matches open a selection window, and none returns false; unlike
        /// the other calls it also catches non-web exceptions and shows a general message for them.
        /// </summary>
        public bool ObtainProduct(string _UDI)
        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }

            // Product lookup endpoint; the DI goes into the query string after the manual encoding
            // below.
            string url = "https://emedi.mfds.go.kr/api/v1/supply-info/udidi-product";
            string udiString = _UDI;
            // '+' and '&' are percent-encoded by hand so that HIBCC codes starting with '+', or
            // containing '&', reach the server unchanged in the query string. No other characters
            // are encoded.
            udiString = udiString.Replace("+", "%2B").Replace("&", "%26");
            //============== parameter pair 생성
            //=================================
            Text.StringBuilder builder = new Text.StringBuilder();

            builder.Append("?udiDiCode=" + udiString);

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url + builder?.ToString());
            request.Method = "GET";
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);
            request.Accept = "application/json;charset=UTF-8";
            try
            {
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                        }
                        // Any non-200 status leaves the body empty, and that is treated as "no
                        // product".
                        if (strResult.Equals(string.Empty))
                        {
                            return false;
                        }
                        JObject jsonObjectr = JObject.Parse(strResult);
                        // With exactly one item the array brackets are cut off and the single
                        // object is bound; RenlevikUDIcodeinfoArray is not touched in that case,
                        // so it may still hold an earlier lookup's list.
                        if (jsonObjectr["items"].Count() == 1)
                        {
                            RenlevikUDIcodeinfo = JsonConvert.DeserializeObject<RenlevikUDICodeInfo>(jsonObjectr["items"].ToString().Substring(1, jsonObjectr["items"].ToString().Length - 2));
                        }
                        else if (jsonObjectr["items"].Count() > 1)
                        {
                            // Several items are each bound into a new array that replaces any
                            // earlier one; the chosen element is then picked from it by index
                            // after the window closes.
                            RenlevikUDIcodeinfoArray = new RenlevikUDICodeInfo[jsonObjectr["items"].Count()];
                            for (int i = 0; i < jsonObjectr["items"].Count(); i++)
                            {
                                RenlevikUDIcodeinfoArray[i] = JsonConvert.DeserializeObject<RenlevikUDICodeInfo>(jsonObjectr["items"][i].ToString());
                            }
                            RenlevikUdiSelectWindow udiSWind = new RenlevikUdiSelectWindow();
                            udiSWind.Owner = Application.Current.MainWindow;
                            // ShowDialog returns a nullable bool; false and null both count as
                            // cancel and end the lookup with false, leaving RenlevikUDIcodeinfo as
                            // it was.
                            if (udiSWind.ShowDialog() != true)
                            {
                                return false;
                            }
                            // The window's focused row handle is used directly as the array index,
                            // so its rows must be in array order. A handle outside 0 to Length-1
                            // throws, and the general catch below shows its message and returns
                            // false.
                            RenlevikUDIcodeinfo = RenlevikUDIcodeinfoArray[udiSWind.m_iFocusedRowHandle];
                        }
                        else
                        {
                            return false;
                        }

                        if (RenlevikUDIcodeinfo == null)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return false;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Catches what the web handler does not, including JSON errors and the index error
                // above; the message is generic and the product field keeps its previous value.
                MessageBox.Show("통합정보시스템 상품정보를 가져오는 도중 오류가 발생했습니다.");
                return false;
            }
        }

        /// <summary>
        /// Returns the first reimbursement code for the item and model, or "" if none is found.
        /// </summary>
        public string ObtainRcperSalaryCode(string _meddevItemSeq, string _mebTypeName, bool _isForExport)
        {
            // The default here is "False", unlike the other calls, so the protocol is only set
            // when the setting is present and true.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "False")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }


            // Reimbursement lookup endpoint, queried by item sequence, model name and the export
            // flag.
            string url = "https://emedi.mfds.go.kr/api/v1/int-info/udidi-unity";
            string mebTypeName = _mebTypeName;
            // The model name gets the same '+' and '&' encoding as the DI in ObtainProduct, while
            // _meddevItemSeq is appended as it is.
            mebTypeName = mebTypeName.Replace("+", "%2B").Replace("&", "%26");
            //============== parameter pair 생성
            //=================================
            Text.StringBuilder builder = new Text.StringBuilder();
            builder.Append("?meddevItemSeq=" + _meddevItemSeq);
            builder.Append("&mebTypeName=" + mebTypeName);
            // bool formats as "True"/"False" here, with a capital first letter.
            builder.Append(string.Format("&isForExport={0}", _isForExport));

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url + builder?.ToString());
            request.Method = "GET";
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);
            request.Accept = "application/json;charset=UTF-8";
            try
            {
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            JObject jsonObjectr = JObject.Parse(sr.ReadToEnd());
                            JToken jsonObject = jsonObjectr["items"];
                            // An empty items array strips down to "". The lookup is then repeated
                            // once with isForExport=true, and the retry returns "" itself if that
                            // finds nothing too, so the recursion stops after one step.
                            if (jsonObjectr["items"].ToString().Substring(1, jsonObjectr["items"].ToString().Length - 2).Equals(""))
                            {
                                if (!_isForExport)
                                {
                                    return ObtainRcperSalaryCode(_meddevItemSeq, _mebTypeName, true);
                                }
                                return string.Empty;
                            }
                            // Only the first item of the reply is read, even when several are
                            // returned; First yields the first child token of the items array.
                            Item itemJO = JsonConvert.DeserializeObject<Item>(jsonObject.First.ToString());
                            string salaryCode = "";
                            if (itemJO.RcperSalarys.Count != 0)
                            {
                                // The code is taken from list element 0 as received, and the Order
                                // property of each entry is not consulted. An item with an empty
                                // list yields the empty string, the same as a failed lookup.
                                salaryCode = itemJO.RcperSalarys[0].Code;
                            }
                            return salaryCode;
                        }
                    }
                }
                // Reached when the reply has a success status other than 200, which also yields
                // the empty string.
                return string.Empty;
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return string.Empty;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else if (errResponse.Contains("403"))
                        {
                            // A 403 body returns the empty string with no message, so the caller
                            // cannot tell it apart from an item that has no code.
                            return string.Empty;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                        // Every error path ends with the empty string; only the 401 branch also
                        // changes state, by dropping the cached token.
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Fills reportlist with report summaries for the date range. It returns nothing, and on
        /// error reportlist keeps its previous value.
        /// </summary>
        public void ObtainSuplyCont(string _startSuplyContStdmt, string _endSuplyContStdmt)
        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }

            string url = "https://emedi.mfds.go.kr/api/v1/supply-info/report-summary";
            //============== parameter pair 생성
            //=================================
            Text.StringBuilder builder = new Text.StringBuilder();

            // Both dates are placed in the query unchanged, so their format is whatever the caller
            // passes.
            builder.Append("?startSuplyContStdmt=" + _startSuplyContStdmt);
            builder.Append("&endSuplyContStdmt=" + _endSuplyContStdmt);

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url + builder?.ToString());
            request.Method = "GET";
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);
            request.Accept = "application/json;charset=UTF-8";
            try
            {
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            JObject jsonObjectr = JObject.Parse(sr.ReadToEnd());
                            JToken jsonObject = jsonObjectr["items"];

                            // The full reply is bound to ReportRoot, whose items use lower-case
                            // JsonProperty names. A parse failure is not a WebException, so it
                            // reaches the caller.
                            reportlist = JsonConvert.DeserializeObject<ReportRoot>(jsonObjectr.ToString());
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers one supply line. The body is built from the row plus the m_ fields set by the
        /// last ReadUDI, so ReadUDI must run for this item first. On failure Errmsg holds the
        /// reason, except on 401, where a message box is shown instead and Errmsg is left as it
        /// was.
        /// </summary>
        public bool ReportRegister(DataRowView datarow, string suplyContStdmt, string suplyDate, string bcncCode)
        {
            string body = string.Empty;
            string stdcode = string.Empty;
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }
            string url = string.Empty;
            // Any value other than "정식" sends the request to the test endpoint.
            if (GVar.ConfigDB.GetValue("의료기기_테스트", "정식") == "정식")
            {
                // The statement value becomes the last path segment of the registration address.
                url = "https://emedi.mfds.go.kr/api/v1/supply-info/manages/" + suplyContStdmt;
            }
            else
            {
                url = "https://emedi.mfds.go.kr/api/test/v1/supply-info/manages/" + suplyContStdmt;
            }

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json;charset=UTF-8";
            // The token is read before the try blocks, so a missing token throws to the caller
            // instead of setting Errmsg.
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);

            try
            {
                // The JSON is assembled by hand, one member at a time, in a fixed order. The three
                // sequence members go out as JSON numbers, isDiffDvyfg as a bare literal, and
                // every other value, quantities and amounts included, as a quoted string.
                body = "{";
                // Reading a DataRowView column by name throws when the column is absent, and the
                // catch below turns that into Errmsg. The row therefore has to carry every named
                // column: the codes, the sequences, udi, isdiffdvyfg, dvyfgPlaceBcncCode, qty,
                // indvdlzSuplyQty, and also price and tot_amt for type "2".
                body = body + "\"suplyFlagCode\":\"" + datarow["suplyFlagCode"].ToString() + "\",";
                body = body + "\"suplyTypeCode\":\"" + datarow["suplyTypeCode"].ToString() + "\",";
                // int.Parse throws when a sequence column is empty. The catch below turns that
                // into Errmsg and stops before anything is sent.
                body = body + "\"meddevItemSeq\":" + int.Parse(datarow["meddevItemSeq"].ToString()) + ",";
                // The seq member is read from the mdeqseq column, not from a column named seq.
                body = body + "\"seq\":" + int.Parse(datarow["mdeqseq"].ToString()) + ",";
                body = body + "\"udiDiSeq\":" + int.Parse(datarow["udiDiSeq"].ToString()) + ",";
                // With no PI the operator chooses the barcode form. For EAN-13, "(01)" is removed
                // and a 14-digit code loses its first character. Example: "(01)08801234567890"
                // becomes "8801234567890".
                if (m_UDI_Pi == string.Empty)
                {
                    // The question is asked once per registered row whenever the last parse found
                    // no PI, so a batch of such rows prompts once for each row.
                    if (MsgBox.ShowYesNo("EAN-13양식이라면 YES, GS1-128양식이라면 NO를 선택해주세요.", "") == MessageBoxResult.Yes)
                    {
                        stdcode = datarow["udi"].ToString().Replace("(01)", "");
                        if (stdcode.Length == 14)
                        {
                            stdcode = stdcode.Substring(1);
                        }
                        body = body + "\"stdCode\":\"" + stdcode + "\",";
                    }
                    else
                    {
                        // For the GS1-128 answer the row's udi is used whole with "(01)" put in
                        // front, and the 14-digit trimming applies only to the EAN-13 answer.
                        // Example: "08801234567890" is sent as "(01)08801234567890".
                        body = body + "\"stdCode\":\"" + "(01)" + datarow["udi"].ToString() + "\",";
                    }
                }
                else
                {
                    // When the last parse found a PI, the row's udi is sent unchanged and no
                    // question is asked.
                    body = body + "\"stdCode\":\"" + datarow["udi"].ToString() + "\",";
                }
                // From here the DI, PI, lot, serial and dates come from the singleton's last
                // parse, not from the row, and nothing here checks that they belong to the same
                // item as datarow["udi"].
                body = body + "\"udiDiCode\":\"" + m_UDI_Di + "\",";
                body = body + "\"udiPiCode\":\"" + m_UDI_Pi + "\",";
                body = body + "\"lotNo\":\"" + m_lotno + "\",";
                body = body + "\"itemSeq\":\"" + m_itemseq + "\",";
                body = body + "\"manufYm\":\"" + m_manufym + "\",";
                body = body + "\"useTmlmt\":\"" + m_timelimit + "\",";
                // bcncCode is the partner code passed in by the caller; it is not looked up or
                // checked here.
                body = body + "\"bcncCode\":\"" + bcncCode + "\",";
                // The bool is written as the lower-case JSON literal because DataRow renders it as
                // "True"/"False".
                body = body + "\"isDiffDvyfg\":" + datarow["isdiffdvyfg"].ToString().ToLower() + ",";
                body = body + "\"dvyfgPlaceBcncCode\":\"" + datarow["dvyfgPlaceBcncCode"].ToString() + "\",";
                body = body + "\"suplyDate\":\"" + suplyDate + "\",";
                // The quantity and amount are sent as absolute values, so negative (return) rows
                // are reported as positive. The cast requires the columns to be double.
                body = body + "\"suplyQty\":\"" + Math.Abs((double)datarow["qty"]) + "\",";
                body = body + "\"indvdlzSuplyQty\":\"" + datarow["indvdlzSuplyQty"].ToString() + "\",";
                // Unit price and amount are sent only for supply type "2".
                if (datarow["suplyTypeCode"].ToString().Equals("2"))
                {
                    // The unit price is sent as the column's ToString text without Math.Abs, while
                    // the amount next to it is made positive.
                    body = body + "\"suplyUntpc\":\"" + datarow["price"].ToString() + "\",";
                    body = body + "\"suplyAmt\":\"" + Math.Abs((double)datarow["tot_amt"]) + "\",";
                }
                // remark is the last member, so it is the one written without a trailing comma; a
                // member added after it would need the comma moved.
                body = body + "\"remark\":\"\"";
                body = body + "}";
            }
            catch (Exception ex)
            {
                // Any failure while building the body, such as an empty sequence column, a missing
                // column or a qty that is not a double, ends here before a request stream is
                // opened.
                Errmsg = "공급내역 보고중 오류가 발생했습니다.\r\n" + ex.Message;
                return false;
            }

            byte[] sendData = UTF8Encoding.UTF8.GetBytes(body);
            request.ContentLength = sendData.Length;
            try
            {
                using (Stream sendStream = request.GetRequestStream())
                {
                    sendStream.Write(sendData, 0, sendData.Length);
                    sendStream.Close();
                }
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        // A success status other than 200 falls through to the false below without
                        // setting Errmsg, so the caller sees whatever text Errmsg already held.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                            if (strResult.Equals(""))
                            {
                                // An empty 200 body is treated as failure here, unlike ReportDel,
                                // which accepts one.
                                Errmsg = "서버에서 응답을 받을 수 없습니다..";
                                return false;
                            }
                            JObject jsonObjectr = JObject.Parse(strResult);
                            // The returned sequence and statement identify the registered line.
                            // ReportDel needs both of them later.
                            MdeqresultInfo = JsonConvert.DeserializeObject<RenlevikResultInfo>(jsonObjectr.ToString());
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return false;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream errData = response.GetResponseStream())
                    using (var errReader = new StreamReader(errData))
                    {
                        string errResponse = errReader.ReadToEnd();
                        // In this method the 500 case and unrecognised errors go into Errmsg for
                        // the caller to display, and only the 401 case shows a message box itself.
                        if (errResponse.Contains("500"))
                        {
                            Errmsg = "일시적인 오류일 수 있습니다. 다시 시도해주세요.";
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            // The raw error body is stored whole, not the trimmed first part that
                            // the other methods show.
                            Errmsg = errResponse;
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// OfficeCode is written into the SQL as its ToString text without quotes, so the query
        /// relies on it being numeric text.
        /// </summary>
        public DataRow ObtainIdandPw()
        {
            // Reads the stored login pair for the current user's office, which is the input for
            // ObtainAccessToken.
            string strSql = "SELECT renlevik_id, renlevik_pw FROM offices WHERE code = " + GVar.LoginUser.OfficeCode.ToString();
            return GVar.Db.GetDataRow(strSql);
        }

        /// <summary>
        /// The row must carry the suplyContStdmt and suplyContSeq values returned at registration.
        /// An empty 200 response counts as success.
        /// </summary>
        public bool ReportDel(DataRowView datarow)
        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }

            string url = string.Empty;
            if (GVar.ConfigDB.GetValue("의료기기_테스트", "정식") == "정식")
            {
                // Both path segments come from the row: the statement first, then the sequence
                // that ReportRegister returned.
                url = "https://emedi.mfds.go.kr/api/v1/supply-info/manages/delete/" + datarow["suplyContStdmt"].ToString() + "/" + datarow["suplyContSeq"].ToString();
            }
            else
            {
                url = "https://emedi.mfds.go.kr/api/test/v1/supply-info/manages/delete/" + datarow["suplyContStdmt"].ToString() + "/" + datarow["suplyContSeq"].ToString();
            }

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            // Deletion is a POST with no body, and ContentLength is left unset, as in
            // ReportComplete.
            request.Method = "POST";
            request.ContentType = "application/json;charset=UTF-8";
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);

            try
            {
                string strResult = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                            if (strResult != "")
                            {
                                JObject jsonObjectr = JObject.Parse(strResult);
                            }
                            // Any 200 reply counts as deleted, whether its body is empty or not.
                            return true;
                        }
                        else
                        {
                            // Reached only for success codes other than 200, because GetResponse
                            // throws for error statuses.
                            MessageBox.Show("오류로 인증되지 않았습니다.");
                            return false;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return false;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Parses a scanned UDI into m_UDI_Di, m_UDI_Pi, m_lotno, m_itemseq, m_manufym, m_timelimit
        /// and m_result. Returns false when the input is empty, the product is unknown, the input
        /// is rejected in SALE mode, or the window is cancelled. All state is shared on the
        /// singleton, so the caller must read it before the next call.
        /// </summary>
        public bool ReadUDI(string _UDI, BizMode _bizMode = BizMode.BUY, int _udidiLength = 14)
        {
            
            // Pi값 : 제품고유식별자 ex)01 ~ 37
            try
            {
                // Reset before parsing, so fields from the previous scan cannot leak into this
                // one. CheckUDI reads the same fields.
                m_UDIType = string.Empty;
                m_UDI_Di = string.Empty;
                m_UDI_Pi = string.Empty;
                m_lotno = string.Empty;
                m_itemseq = string.Empty;
                m_manufym = string.Empty;
                m_timelimit = string.Empty;
                m_result = string.Empty;
                m_UDI = string.Empty;
                // The raw input is kept even when parsing later fails, so m_UDI always reflects
                // the last attempt.
                m_UDI = _UDI;
                string missingFields = string.Empty;

                // Empty input returns false without a message. A null input throws on Length
                // inside the try, and the catch at the end then rejects it in SALE mode or opens
                // the entry window with empty fields.
                if (_UDI.Length == 0)
                {
                    return false;
                }

                //Barcode 길이가 16보다 작은 경우
                if (_UDI.Length < 16)
                {
                    // Short input is taken as a bare DI with no PI, so the DI and the result are
                    // both the scanned text.
                    m_UDI_Di = _UDI;
                    m_result = _UDI;
                    missingFields = CheckUDI(m_UDI_Di);
                    // The entry window opens only when CheckUDI names missing fields. An unknown
                    // DI (empty result) or a product that uses no PI fields ("해당없음") returns true
                    // with the scan itself as the result.
                    if (!missingFields.Equals("해당없음") && !missingFields.Equals("") && !m_UDI_Di.Equals(""))
                    {
                        // SALE mode rejects the scan unless the no-stock option is on; every other
                        // mode, including the default BUY, lets the operator complete it in the
                        // window.
                        if (_bizMode == BizMode.SALE && !GVar.ConfigDB.OptUdiNoStock)
                        {
                            MsgBox.ShowExclamation("유효하지 않는 UDI입니다. " + missingFields + "를 확인해주세요.");
                            return false;
                        }

                        // The window starts from the current values, which at this point are the
                        // DI and empty PI fields.
                        RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                        msb.BizType = _bizMode;
                        msb.Owner = Application.Current.MainWindow;
                        if (msb.ShowDialog() != true)
                        {
                            return false;
                        }

                        // The window's values replace everything parsed. m_result takes the
                        // window's own composed UDI.
                        m_UDI_Di = msb.txtUDIDI.Text;
                        m_manufym = msb.txtManufym.Text;
                        m_timelimit = msb.txtTimelimit.Text;
                        m_lotno = msb.txtLotno.Text;
                        m_itemseq = msb.txtItemseq.Text;
                        m_result = msb.resultUDI;
                    }
                    return true;
                }

                //Barcode 길이가 16이상 && 문자열의 시작 + 괄호가 있는 경우 (01) HIBC표준일 확률이 높음
                if (_UDI.Substring(0, 4).Contains("(01)"))
                {
                    // At this point m_UDI_Di is still empty (it was reset above), so CheckUDI
                    // looks up an empty DI. The block only opens the entry window when that lookup
                    // reports missing fields.
                    missingFields = CheckUDI(m_UDI_Di);
                    // The input is at least 16 characters on this path, so the four-character
                    // prefix test cannot run past its end. When this block does not return, the
                    // else-if chain below is skipped and parsing continues at the second "(01)"
                    // test.
                    if (!missingFields.Equals("해당없음") && !missingFields.Equals(""))
                    {
                        if (_bizMode == BizMode.SALE && !GVar.ConfigDB.OptUdiNoStock)
                        {
                            MsgBox.ShowExclamation("유효하지 않는 UDI입니다. " + missingFields + "를 확인해주세요.");
                            return false;
                        }

                        RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                        msb.BizType = _bizMode;
                        msb.Owner = Application.Current.MainWindow;
                        if (msb.ShowDialog() != true)
                        {
                            return false;
                        }

                        m_UDI_Di = msb.txtUDIDI.Text;
                        m_manufym = msb.txtManufym.Text;
                        m_timelimit = msb.txtTimelimit.Text;
                        m_lotno = msb.txtLotno.Text;
                        m_itemseq = msb.txtItemseq.Text;
                        m_result = msb.resultUDI;
                        return true;
                    }
                }
                //Barcode 길이가 16이상
                //문자열이 01(괄호 없이)로 시작하는 경우 -> GS1
                else if (_UDI.Substring(0, 2).Contains("01"))
                {
                    // Contains on a two-character prefix works as a starts-with test. Example with
                    // the default length 14: "0108801234567890"+"17251231" gives the DI
                    // "08801234567890" and the PI "17251231".
                    m_UDIType = "GS1";
                    // Any _udidiLength other than 13 or 14 leaves both DI and PI empty, and
                    // parsing then goes on to the empty-PI branch with an empty DI.
                    if (_udidiLength == 13)
                    {
                        m_UDI_Di = _UDI.Substring(2, 13);
                        m_UDI_Pi = _UDI.Substring(15);
                    }
                    else if (_udidiLength == 14)
                    {
                        m_UDI_Di = _UDI.Substring(2, 14);
                        m_UDI_Pi = _UDI.Substring(16);
                    }
                }
                //문자열이 + 로 시작하는 경우 -> HIBCC 표준
                else if (_UDI.Substring(0, 1).Contains("+"))
                {
                    m_UDIType = "HIBCC";
                    // The part before the first '/' is the DI, and the remaining parts are joined
                    // without their slashes into the PI. Example: "+A123B1/$$3251231L7/S99" gives
                    // DI "+A123B1" and PI "$$3251231L7S99"; the slash-separated parts are read
                    // again later from the raw input.
                    if (_UDI.Contains("/"))
                    {
                        m_UDI_Di = _UDI.Split('/')[0];
                        for (int i = 1; i < _UDI.Split('/').Length; i++)
                        {
                            m_UDI_Pi += _UDI.Split('/')[i];
                        }
                    }
                    else
                    {
                        // Without a '/', the whole scan is the DI and the PI stays empty, so the
                        // empty-PI branch below takes over.
                        m_UDI_Di = _UDI;
                    }
                }
                //문자열이 =/ 로 시작하는 경우 -> ISBT 128
                else if (_UDI.Substring(0, 2).Contains("=/"))
                {
                    // The DI is a fixed 16 characters after the two-character prefix and the PI
                    // starts at 18, so an ISBT scan of 16 or 17 characters throws here and goes to
                    // the catch.
                    m_UDIType = "ISBT_128";
                    m_UDI_Di = _UDI.Substring(2, 16);
                    m_UDI_Pi = _UDI.Substring(18);
                }

                //문자열의 시작에 괄호가 있는 경우(01)
                if (_UDI.Substring(0, 4).Contains("(01)"))
                {
                    // A fixed DI length is assumed first: 14 gives DI characters 4-17 and a PI
                    // from 18. Example: "(01)08801234567890(17)251231(10)AB1" gives DI
                    // "08801234567890" and PI "(17)251231(10)AB1".
                    if (_udidiLength == 13)
                    {
                        m_UDI_Di = _UDI.Substring(4, 13);
                        m_UDI_Pi = _UDI.Substring(17);
                    }
                    else if (_udidiLength == 14)
                    {
                        m_UDI_Di = _UDI.Substring(4, 14);
                        m_UDI_Pi = _UDI.Substring(18);
                    }
                    // When another '(' follows, its position replaces the fixed split, so a DI of
                    // any length ends at the next bracket; in the example above that bracket is at
                    // 18, which gives the same DI.
                    if (_UDI.IndexOf('(', 4) > 0)
                    {
                        m_UDI_Di = _UDI.Substring(4, _UDI.IndexOf('(', 4) - 4);
                        m_UDI_Pi = _UDI.Substring(_UDI.IndexOf('(', 4));
                    }
                    // Splitting on '(' gives "", "17)251231", "10)AB1". Each piece is matched by
                    // the AI text it contains, and only AIs 10, 11, 17 and 21 are used; others are
                    // ignored.
                    string[] arrayUDIPi = m_UDI_Pi.Split('(');
                    for (int i = 0; i < arrayUDIPi.Length; i++)
                    {
                        // The tests run in the order 10, 11, 17, 21 and stop at the first match,
                        // so each piece fills one field only; when the same AI appears in two
                        // pieces, the later piece's value is kept.
                        if (arrayUDIPi[i].Contains("10)"))
                        {
                            m_lotno = arrayUDIPi[i].Replace("10)", "");
                        }
                        else if (arrayUDIPi[i].Contains("11)"))
                        {
                            m_manufym = arrayUDIPi[i].Replace("11)", "");
                        }
                        else if (arrayUDIPi[i].Contains("17)"))
                        {
                            m_timelimit = arrayUDIPi[i].Replace("17)", "");
                        }
                        else if (arrayUDIPi[i].Contains("21)"))
                        {
                            m_itemseq = arrayUDIPi[i].Replace("21)", "");
                        }
                    }

                    // The scanned text is stored as the result unchanged; only the branches below
                    // may replace it.
                    m_result = _UDI;
                    missingFields = CheckUDI(m_UDI_Di);
                    // When the product needs no PI fields ("해당없음"), the stored result is reduced
                    // to "(01)"+DI, which drops any PI that was scanned.
                    if (missingFields.Equals("해당없음"))
                    {
                        m_result = "(01)" + m_UDI_Di;
                    }
                    else if (!missingFields.Equals(""))
                    {
                        if (_bizMode == BizMode.SALE && !GVar.ConfigDB.OptUdiNoStock)
                        {
                            MsgBox.ShowExclamation("유효하지 않는 UDI입니다. " + missingFields + "를 확인해주세요.");
                            return false;
                        }

                        RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                        msb.BizType = _bizMode;
                        msb.Owner = Application.Current.MainWindow;
                        if (msb.ShowDialog() != true)
                        {
                            return false;
                        }

                        m_UDI_Di = msb.txtUDIDI.Text;
                        m_manufym = msb.txtManufym.Text;
                        m_timelimit = msb.txtTimelimit.Text;
                        m_lotno = msb.txtLotno.Text;
                        m_itemseq = msb.txtItemseq.Text;
                        m_result = msb.resultUDI;
                    }
                    // The bracketed form always finishes here or earlier, so the type-specific
                    // parsing and BackReadUDI never run for it.
                    return true;
                }

                //제조자지정 식별자가 없는 경우
                if (m_UDI_Pi.Equals(""))
                {
                    // Reached when the type branches found no PI, such as a GS1 scan that ends
                    // after the DI or an HIBCC scan with no '/'.
                    if (m_UDIType.Equals("GS1"))
                    {
                        m_result = "(01)" + m_UDI_Di; //GS1 형태 
                    }
                    else
                    {
                        m_result = m_UDI_Di;
                    }

                    // The result is already set before the check, so when the window is not needed
                    // the bare DI form is what the caller receives.
                    missingFields = CheckUDI(m_UDI_Di);
                    if (!missingFields.Equals(""))
                    {
                        if (_bizMode == BizMode.SALE && !GVar.ConfigDB.OptUdiNoStock)
                        {
                            MsgBox.ShowExclamation("유효하지 않는 UDI입니다. " + missingFields + "를 확인해주세요.");
                            return false;
                        }
                        RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                        msb.Owner = Application.Current.MainWindow;
                        msb.BizType = _bizMode;
                        if (msb.ShowDialog() != true)
                        {
                            return false;
                        }

                        m_UDI_Di = msb.txtUDIDI.Text;
                        m_manufym = msb.txtManufym.Text;
                        m_timelimit = msb.txtTimelimit.Text;
                        m_lotno = msb.txtLotno.Text;
                        m_itemseq = msb.txtItemseq.Text;
                        m_result = msb.resultUDI;
                    }
                    return true;
                }

                DataRow dr;

                // The product's usage flags drive the fixed-offset parsing below. An unknown DI
                // returns false without showing any message.
                string strsql = "SELECT uselotno, useitemseq, usemanufym, usetimelimit  FROM product_m WHERE udi_di = '" + m_UDI_Di?.Replace("'", "''") + "'";
                // The same usage flags are fetched again by each CheckUDI call; this row is kept
                // so that the positional rules below and BackReadUDI can consult them.
                dr = GVar.Db.GetDataRow(strsql);

                if (dr == null)
                {
                    return false;
                }


                //정보 유효성 체크해서 결과값 배정
                if (m_UDI_Pi.Length < 9)
                {
                    // A PI shorter than 9 characters cannot hold an 8-character date pair plus
                    // anything more, so when CheckUDI returns any text the positional rules are
                    // skipped in favour of the window. When it returns nothing, parsing continues
                    // with the short PI.
                    missingFields = CheckUDI(m_UDI_Di);
                    if (!missingFields.Equals(""))
                    {
                        if (_bizMode == BizMode.SALE && !GVar.ConfigDB.OptUdiNoStock)
                        {
                            MsgBox.ShowExclamation("유효하지 않는 UDI입니다. " + missingFields + "를 확인해주세요.");
                            return false;
                        }

                        RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                        msb.Owner = Application.Current.MainWindow;
                        msb.BizType = _bizMode;
                        if (msb.ShowDialog() != true)
                        {
                            return false;
                        }

                        m_UDI_Di = msb.txtUDIDI.Text;
                        m_manufym = msb.txtManufym.Text;
                        m_timelimit = msb.txtTimelimit.Text;
                        m_lotno = msb.txtLotno.Text;
                        m_itemseq = msb.txtItemseq.Text;
                        m_result = msb.resultUDI;
                        return true;
                    }
                }

                if (m_UDIType == "GS1")
                {
                    if (dr["usetimelimit"].ToString().Equals("1"))
                    {
                        // The GS1 PI is parsed by fixed positions: each date pair is 8 characters
                        // (2 AI + 6 digits). If the PI does not start with the wanted AI, that AI
                        // is assumed to be the second pair, at 8-15. Example: "1125010117251231"
                        // has the use-by value at 10-15, "251231".
                        if (m_UDI_Pi.Substring(0, 2).Equals("17"))
                        {
                            // Example: the PI "17251231" starts with AI 17, so the use-by value is
                            // the six digits after it, "251231".
                            m_timelimit = m_UDI_Pi.Substring(2, 6);
                        }
                        else
                        {
                            // This fallback needs a PI of at least 16 characters; a shorter one
                            // throws, and the catch then opens the entry window or rejects the
                            // scan in SALE mode.
                            m_timelimit = m_UDI_Pi.Substring(10, 6);
                        }
                    }

                    if (dr["usemanufym"].ToString().Equals("1"))
                    {
                        // Example: for "1125010117251231" the PI starts with AI 11, so the
                        // manufacture value is "250101".
                        if (m_UDI_Pi.Substring(0, 2).Equals("11"))
                        {
                            m_manufym = m_UDI_Pi.Substring(2, 6);
                        }
                        else
                        {
                            m_manufym = m_UDI_Pi.Substring(10, 6);
                        }
                    }

                    if (dr["uselotno"].ToString().Equals("1"))
                    {
                        // "<GS>" is matched as a literal four-character text, not a control
                        // character. The lot ends there when it is followed by another field.
                        if (m_UDI_Pi.Contains("<GS>"))
                        {
                            if (dr["usemanufym"].ToString().Equals("1") && dr["usetimelimit"].ToString().Equals("1"))
                            {
                                // When both dates are present, the lot AI is expected at index 16,
                                // right after the two 8-character pairs. When only one date is
                                // present, it is expected at 8, and with no dates at 0. If the AI
                                // is not there, the lot is taken as the text after "<GS>".
                                if (m_UDI_Pi.Substring(16, 2) == "10")
                                {
                                    // Example: the PI "1125010117251231"+"10LOT7<GS>21S9" has "10"
                                    // at 16 and "<GS>" at 22, so the lot is the four characters
                                    // from 18, "LOT7".
                                    m_lotno = m_UDI_Pi.Substring(18, m_UDI_Pi.IndexOf("<GS>") - 18);
                                }
                                else
                                {
                                    // The text after "<GS>" is taken whole, so it keeps any AI
                                    // digits it starts with.
                                    m_lotno = m_UDI_Pi.Substring(m_UDI_Pi.IndexOf("<GS>") + 4);
                                }
                            }
                            else if (!dr["usemanufym"].ToString().Equals("1") && !dr["usetimelimit"].ToString().Equals("1"))
                            {
                                if (m_UDI_Pi.Substring(0, 2) == "10")
                                {
                                    // With no date fields the lot AI is expected at the start, and
                                    // the lot runs up to "<GS>". Example: "10LOT7<GS>21S9" gives
                                    // "LOT7".
                                    m_lotno = m_UDI_Pi.Substring(2, m_UDI_Pi.IndexOf("<GS>") - 2);
                                }
                                else
                                {
                                    m_lotno = m_UDI_Pi.Substring(m_UDI_Pi.IndexOf("<GS>") + 4);
                                }
                            }
                            else
                            {
                                if (m_UDI_Pi.Substring(8, 2) == "10")
                                {
                                    // With one date field the lot AI is expected right after the
                                    // single 8-character pair, at index 8.
                                    m_lotno = m_UDI_Pi.Substring(10, m_UDI_Pi.IndexOf("<GS>") - 10);
                                }
                                else
                                {
                                    m_lotno = m_UDI_Pi.Substring(m_UDI_Pi.IndexOf("<GS>") + 4);
                                }
                            }
                        }
                        else
                        {
                            // Without "<GS>" there is no end marker, so the lot is everything
                            // after its AI to the end of the PI; if the AI is not at the expected
                            // position, the lot stays empty here and may be filled later by
                            // BackReadUDI.
                            if (dr["usemanufym"].ToString().Equals("1") && dr["usetimelimit"].ToString().Equals("1"))
                            {
                                if (m_UDI_Pi.Substring(16, 2) == "10")
                                {
                                    m_lotno = m_UDI_Pi.Substring(18);
                                }
                            }
                            else if (dr["usemanufym"].ToString().Equals("1") || dr["usetimelimit"].ToString().Equals("1"))
                            {
                                if (m_UDI_Pi.Substring(8, 2) == "10")
                                {
                                    m_lotno = m_UDI_Pi.Substring(10);
                                }
                            }
                            else
                            {
                                if (m_UDI_Pi.Substring(0, 2) == "10")
                                {
                                    m_lotno = m_UDI_Pi.Substring(2);
                                }
                            }
                        }
                    }

                    // The serial (AI 21) uses the same position rules as the lot. It also falls
                    // back to the text after "<GS>", so the lot and the serial can both receive
                    // that same tail.
                    if (dr["useitemseq"].ToString().Equals("1"))
                    {
                        if (m_UDI_Pi.Contains("<GS>"))
                        {
                            if (dr["usemanufym"].ToString().Equals("1") && dr["usetimelimit"].ToString().Equals("1"))
                            {
                                if (m_UDI_Pi.Substring(16, 2) == "21")
                                {
                                    // Example: the PI "1125010117251231"+"21S9<GS>10LOT7" has the
                                    // serial AI at 16 and "<GS>" at 20, so the serial is "S9".
                                    m_itemseq = m_UDI_Pi.Substring(18, m_UDI_Pi.IndexOf("<GS>") - 18);
                                }
                                else
                                {
                                    m_itemseq = m_UDI_Pi.Substring(m_UDI_Pi.IndexOf("<GS>") + 4);
                                }
                            }
                            else if (!dr["usemanufym"].ToString().Equals("1") && !dr["usetimelimit"].ToString().Equals("1"))
                            {
                                if (m_UDI_Pi.Substring(0, 2) == "21")
                                {
                                    m_itemseq = m_UDI_Pi.Substring(2, m_UDI_Pi.IndexOf("<GS>") - 2);
                                }
                                else
                                {
                                    m_itemseq = m_UDI_Pi.Substring(m_UDI_Pi.IndexOf("<GS>") + 4);
                                }
                            }
                            else
                            {
                                if (m_UDI_Pi.Substring(8, 2) == "21")
                                {
                                    m_itemseq = m_UDI_Pi.Substring(10, m_UDI_Pi.IndexOf("<GS>") - 10);
                                }
                                else
                                {
                                    m_itemseq = m_UDI_Pi.Substring(m_UDI_Pi.IndexOf("<GS>") + 4);
                                }
                            }
                        }
                        else
                        {
                            if (dr["usemanufym"].ToString().Equals("1") && dr["usetimelimit"].ToString().Equals("1"))
                            {
                                if (m_UDI_Pi.Substring(16, 2) == "21")
                                {
                                    m_itemseq = m_UDI_Pi.Substring(18);
                                }
                            }
                            else if (!dr["usemanufym"].ToString().Equals("1") && !dr["usetimelimit"].ToString().Equals("1"))
                            {
                                if (m_UDI_Pi.Substring(0, 2) == "21")
                                {
                                    m_itemseq = m_UDI_Pi.Substring(2);
                                }
                            }
                            else
                            {
                                if (m_UDI_Pi.Substring(8, 2) == "21")
                                {
                                    m_itemseq = m_UDI_Pi.Substring(10);
                                }
                            }
                        }
                    }

                    // The appended order is 17, 11, 10, 21. "(01)"+DI is prefixed last. m_result
                    // was cleared at entry, so it only holds what is appended here.
                    if (m_timelimit != string.Empty)
                    {
                        m_result = m_result + "(17)" + m_timelimit;
                    }
                    if (m_manufym != string.Empty)
                    {
                        m_result = m_result + "(11)" + m_manufym;
                    }
                    if (m_lotno != string.Empty)
                    {
                        m_result = m_result + "(10)" + m_lotno;
                    }
                    if (m_itemseq != string.Empty)
                    {
                        m_result = m_result + "(21)" + m_itemseq;
                    }
                    // Example: use-by "251231" and lot "LOT7" with the DI "08801234567890" give
                    // "(01)08801234567890(17)251231(10)LOT7".
                    m_result = "(01)" + m_UDI_Di + m_result;
                }
                else if (m_UDIType == "HIBCC")
                {
                    //로트, 일련번호, 제조, 유효, 
                    //$ : 유효기간 - $년(2) $ 주차(2)
                    //$$ : (1)년(1) [$$0 : 년 $$1 : UNIT 바코드]
                    //$$2 : 월(2) 일(2) 년(2) [$$2 : 미국 월일년]
                    //$$3 : 일(2) 월(2) 년(2) [$$3 : 영국 일월년]
                    //$$4 : 일(2) 월(2) 년(4) [$$4 : 영국 일월년]
                    //$$5 : 년(4) 일년(3)     [$$5 : 유럽 년도 julian data]
                    //$$6 : 년(4) 일년(3)     [$$6 : julian data]
                    //$$7 : 고정길이 확장
                    //$+ : 일련번호 or 로트번호에 S + 일련번호, 16D, 16T, ...
                    //$+0 : 일련번호로 로트번호
                    if (!m_UDI_Pi.Contains("$"))
                    {
                        // With no '$' in the PI, the first five characters are read as a two-digit
                        // year plus a three-digit day of the year. Example: "25032" starts from
                        // 2025/01/01, adds 32-1 days, and gives "250201". The century is always
                        // 20.
                        m_timelimit = Convert.ToDateTime("20" + m_UDI_Pi.Substring(0, 2) + "/01/01").AddDays(double.Parse(m_UDI_Pi.Substring(2, 3)) - 1).ToString("yyMMdd");
                    }
                    else if (!m_UDI_Pi.Contains("$$"))
                    {
                        // A single '$' without "$$" means the rest is a lot. "$+" means the rest
                        // is a serial, so two prefix characters are skipped instead of one.
                        if (m_UDI_Pi.Contains("$+"))
                        {
                            // Example: "$+S123" gives the serial "S123". The '$' test above
                            // already ensured no "$$" is present, so "$+" here is the
                            // single-dollar serial form.
                            m_itemseq = m_UDI_Pi.Substring(2);
                        }
                        else
                        {
                            // Example: "$LOT7" gives the lot "LOT7", after the leading '$' is
                            // dropped.
                            m_lotno = m_UDI_Pi.Substring(1);
                        }
                    }
                    else if (m_UDI_Pi.Contains("$$0"))
                    {
                        // For the "$$0"/"$$1"/"$$8"/"$$9" prefixes, PI characters 2-3 and 4-5 are
                        // swapped, so "$$01225LOT" gives the use-by value "2512" and the lot
                        // "LOT".
                        m_timelimit = m_UDI_Pi.Substring(4, 2) + m_UDI_Pi.Substring(2, 2);
                        // The four forms "$$0", "$$1", "$$8" and "$$9" share one layout, so the
                        // three blocks below repeat this one exactly, with the lot taken from
                        // index 6 onward.
                        m_lotno = m_UDI_Pi.Substring(6);
                    }
                    else if (m_UDI_Pi.Contains("$$1"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(4, 2) + m_UDI_Pi.Substring(2, 2);
                        m_lotno = m_UDI_Pi.Substring(6);
                    }
                    else if (m_UDI_Pi.Contains("$$8"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(4, 2) + m_UDI_Pi.Substring(2, 2);
                        m_lotno = m_UDI_Pi.Substring(6);
                    }
                    else if (m_UDI_Pi.Contains("$$9"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(4, 2) + m_UDI_Pi.Substring(2, 2);
                        m_lotno = m_UDI_Pi.Substring(6);
                    }
                    else if (m_UDI_Pi.Contains("$$2"))
                    {
                        // For "$$2" the six digits after the 3-character prefix are read as MMDDYY
                        // and reordered to YYMMDD. Example: "$$2123125" gives "251231".
                        m_timelimit = m_UDI_Pi.Substring(7, 2) + m_UDI_Pi.Substring(5, 2) + m_UDI_Pi.Substring(3, 2);
                        // For "$$2" the lot starts at index 9, right after the three-character
                        // prefix and the six date digits.
                        m_lotno = m_UDI_Pi.Substring(9);
                    }
                    else if (m_UDI_Pi.Contains("$$3"))
                    {
                        // For "$$3" and "$$4" the six digits after the prefix are copied
                        // unchanged. "$$4" then skips two more characters before the lot.
                        m_timelimit = m_UDI_Pi.Substring(3, 2) + m_UDI_Pi.Substring(5, 2) + m_UDI_Pi.Substring(7, 2);
                        m_lotno = m_UDI_Pi.Substring(9);
                    }
                    else if (m_UDI_Pi.Contains("$$4"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(3, 2) + m_UDI_Pi.Substring(5, 2) + m_UDI_Pi.Substring(7, 2);
                        // For "$$4" the lot starts at index 11, so the two characters at 9 and 10
                        // after the date are skipped.
                        m_lotno = m_UDI_Pi.Substring(11);
                    }
                    else if (m_UDI_Pi.Contains("$$5"))
                    {
                        // For "$$5" and "$$6" the date is year (2) plus day of year (3), expanded
                        // the same way as the no-'$' case. Only the start offset of the lot
                        // differs: 8 for "$$5" and 10 for "$$6".
                        m_timelimit = Convert.ToDateTime("20" + m_UDI_Pi.Substring(3, 2) + "/01/01").AddDays(double.Parse(m_UDI_Pi.Substring(5, 3)) - 1).ToString("yyMMdd");
                        m_lotno = m_UDI_Pi.Substring(8);
                    }
                    else if (m_UDI_Pi.Contains("$$6"))
                    {
                        m_timelimit = Convert.ToDateTime("20" + m_UDI_Pi.Substring(3, 2) + "/01/01").AddDays(double.Parse(m_UDI_Pi.Substring(5, 3)) - 1).ToString("yyMMdd");
                        m_lotno = m_UDI_Pi.Substring(10);
                    }
                    else if (m_UDI_Pi.Contains("$$7"))
                    {
                        // For "$$7" no date is read; everything after the three-character prefix
                        // is the lot.
                        m_lotno = m_UDI_Pi.Substring(3);
                    }
                    else if (m_UDI_Pi.Contains("$$+0"))
                    {
                        // The "$$+" variants use the same date layouts as "$$0".."$$7", shifted
                        // right by one character for the '+'. What follows the date is a serial,
                        // not a lot.
                        m_timelimit = m_UDI_Pi.Substring(5, 2) + m_UDI_Pi.Substring(3, 2);
                        m_itemseq = m_UDI_Pi.Substring(7);
                    }
                    else if (m_UDI_Pi.Contains("$$+1"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(5, 2) + m_UDI_Pi.Substring(3, 2);
                        m_itemseq = m_UDI_Pi.Substring(7);
                    }
                    else if (m_UDI_Pi.Contains("$$+8"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(5, 2) + m_UDI_Pi.Substring(3, 2);
                        m_itemseq = m_UDI_Pi.Substring(7);
                    }
                    else if (m_UDI_Pi.Contains("$$+9"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(5, 2) + m_UDI_Pi.Substring(3, 2);
                        m_itemseq = m_UDI_Pi.Substring(7);
                    }
                    else if (m_UDI_Pi.Contains("$$+2"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(8, 2) + m_UDI_Pi.Substring(6, 2) + m_UDI_Pi.Substring(4, 2);
                        // The "$$+2" form reorders its three date pairs in the same way as "$$2",
                        // with every index one higher, and the serial starts at index 10.
                        m_itemseq = m_UDI_Pi.Substring(10);
                    }
                    else if (m_UDI_Pi.Contains("$$+3"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(4, 2) + m_UDI_Pi.Substring(6, 2) + m_UDI_Pi.Substring(8, 2);
                        m_itemseq = m_UDI_Pi.Substring(10);
                    }
                    else if (m_UDI_Pi.Contains("$$+4"))
                    {
                        m_timelimit = m_UDI_Pi.Substring(4, 2) + m_UDI_Pi.Substring(6, 2) + m_UDI_Pi.Substring(8, 2);
                        // For "$$+4" the serial starts at index 12, two characters after the date,
                        // matching "$$4" shifted by one.
                        m_itemseq = m_UDI_Pi.Substring(12);
                    }
                    else if (m_UDI_Pi.Contains("$$+5"))
                    {
                        m_timelimit = Convert.ToDateTime("20" + m_UDI_Pi.Substring(4, 2) + "/01/01").AddDays(double.Parse(m_UDI_Pi.Substring(6, 3)) - 1).ToString("yyMMdd");
                        // The "$$+5" and "$$+6" forms expand year and day of year as in the no-'$'
                        // case, reading from index 4; the serial starts at 9 for "$$+5" and at 11
                        // for "$$+6".
                        m_itemseq = m_UDI_Pi.Substring(9);
                    }
                    else if (m_UDI_Pi.Contains("$$+6"))
                    {
                        m_timelimit = Convert.ToDateTime("20" + m_UDI_Pi.Substring(4, 2) + "/01/01").AddDays(double.Parse(m_UDI_Pi.Substring(6, 3)) - 1).ToString("yyMMdd");
                        m_itemseq = m_UDI_Pi.Substring(11);
                    }
                    else if (m_UDI_Pi.Contains("$$+7"))
                    {
                        // For "$$+7" no date is read, and the serial starts after the
                        // four-character prefix.
                        m_itemseq = m_UDI_Pi.Substring(4);
                    }

                    // Slash-separated segments from the third onward are checked for an "S"
                    // (serial), "16D" (manufacture) or "14D" (use-by) prefix. A matching segment
                    // overrides what the '$' rules set. A segment shorter than 3 characters that
                    // is not "S" throws, and the catch block then handles it.
                    string[] keyarray = _UDI.Split('/');
                    for (int i = 2; i < keyarray.Length; i++)
                    {
                        // Example: for "+A123B1/$$3251231L7/S99" the third part "S99" sets the
                        // serial to "99", replacing anything the '$' rules gave it.
                        if (keyarray[i].Substring(0, 1).Equals("S"))
                        {
                            m_itemseq = keyarray[i].Substring(1);
                        }
                        else if (keyarray[i].Substring(0, 3).Equals("16D"))
                        {
                            m_manufym = keyarray[i].Substring(3);
                        }
                        else if (keyarray[i].Substring(0, 3).Equals("14D"))
                        {
                            m_timelimit = keyarray[i].Substring(3);
                        }
                    }
                    // The HIBCC result is set to the raw scan rather than a rebuilt string; only
                    // BackReadUDI or the entry window can replace it afterwards.
                    m_result = _UDI;
                }
                else if (m_UDIType == "ISBT_128")
                {
                    //제품 Data 식별자 -> ,(제조)+(로트 or 제조번호) >(사용기한)+(로트 or 제조번호)  }(제조)+(로트 or 제조번호) 
                    string[] keyarray = m_UDI_Pi.Split('/');
                    // The part before the first '/' is skipped, and each later part is identified
                    // by its first character alone.
                    for (int i = 1; i < keyarray.Length; i++)
                    {
                        if (keyarray[i].Substring(0, 1).Equals(","))
                        {
                            m_itemseq = keyarray[i].Substring(1);
                        }
                        else if (keyarray[i].Substring(0, 1).Equals(">"))
                        {
                            // For '>' and '}' the six characters from index 3 are taken, so such a
                            // part must be at least 9 characters long, or Substring throws into
                            // the catch.
                            m_timelimit = keyarray[i].Substring(3, 6);
                        }
                        else if (keyarray[i].Substring(0, 1).Equals("}"))
                        {
                            m_manufym = keyarray[i].Substring(3, 6);
                        }

                        // This check does not use the loop variable, so repeating it for each part
                        // gives the same lot each time; the lot starts two characters after the
                        // position where "&,1" begins.
                        if (m_UDI_Pi.Contains("&,1"))
                        {
                            m_lotno = m_UDI_Pi.Substring(m_UDI_Pi.IndexOf("&,1") + 2);
                        }
                    }
                    // As for HIBCC, the result is the raw scan.
                    m_result = _UDI;
                }

                // If fields are still missing after positional parsing, BackReadUDI tries reading
                // the dates from the end of the PI, and the check is then repeated. Only what is
                // still missing afterwards reaches manual entry.
                missingFields = CheckUDI(m_UDI_Di);
                if (!missingFields.Equals(""))
                {
                    // BackReadUDI returns false only when the operator cancels its candidate
                    // window, and that cancels the whole read. It also overwrites m_result in GS1
                    // bracket form, for HIBCC and ISBT scans as well.
                    if (!BackReadUDI(dr, _bizMode))
                    {
                        return false;
                    }
                    missingFields = CheckUDI(m_UDI_Di);
                }

                if (!missingFields.Equals(""))
                {
                    // In SALE mode without the no-stock option, an incomplete UDI is rejected.
                    // Every other mode lets the operator fill in the fields.
                    if (_bizMode == BizMode.SALE && !GVar.ConfigDB.OptUdiNoStock)
                    {
                        MsgBox.ShowExclamation("유효하지 않는 UDI입니다. " + missingFields + "를 확인해주세요.");
                        return false;
                    }

                    RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                    msb.Owner = Application.Current.MainWindow;
                    msb.BizType = _bizMode;
                    if (msb.ShowDialog() != true)
                    {
                        return false;
                    }

                    m_UDI_Di = msb.txtUDIDI.Text;
                    m_manufym = msb.txtManufym.Text;
                    m_timelimit = msb.txtTimelimit.Text;
                    m_lotno = msb.txtLotno.Text;
                    m_itemseq = msb.txtItemseq.Text;
                    m_result = msb.resultUDI;
                    // The window's values are final here; CheckUDI is not run again on them.
                    return true;
                }
            }
            catch (Exception)
            {
                // Any exception from the try, such as a Substring past the end, a date that will
                // not parse or a null input, lands here. SALE mode without the no-stock option
                // gets a generic rejection; otherwise the entry window opens with whatever parts
                // were filled before the failure.
                if (_bizMode == BizMode.SALE && !GVar.ConfigDB.OptUdiNoStock)
                {
                    MsgBox.ShowExclamation("유효하지 않는 UDI입니다.");
                    return false;
                }

                RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                msb.Owner = Application.Current.MainWindow;
                msb.BizType = _bizMode;
                if (msb.ShowDialog() != true)
                {
                    return false;
                }

                m_UDI_Di = msb.txtUDIDI.Text;
                m_manufym = msb.txtManufym.Text;
                m_timelimit = msb.txtTimelimit.Text;
                m_lotno = msb.txtLotno.Text;
                m_itemseq = msb.txtItemseq.Text;
                m_result = msb.resultUDI;

                return true;
            }

            // Reached when the scan passed CheckUDI, after the positional rules or BackReadUDI,
            // with nothing left missing.
            return true;
        }

        /// <summary>
        /// Submits the whole statement for the period. Success or failure is not returned; errors
        /// only show a message.
        /// </summary>
        public void ReportComplete(string _suplyContStdmt)
        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }

            string url = string.Empty;

            if (GVar.ConfigDB.GetValue("의료기기_테스트", "정식") == "정식")
            {
                // The same statement value that ReportRegister puts in its path identifies what is
                // submitted here.
                url = "https://emedi.mfds.go.kr/api/v1/supply-info/manages/report/" + _suplyContStdmt;
            }
            else
            {
                url = "https://emedi.mfds.go.kr/api/test/v1/supply-info/manages/report/" + _suplyContStdmt;
            }

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            request.Method = "POST";
            // The request is posted with no body. ContentLength is never set, and GetResponse is
            // called directly.
            request.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            request.Accept = "application/json;charset=UTF-8";
            request.Headers.Add("Authorization", "Bearer " + MdeqauthInfo.access_token);

            string strResult = string.Empty;

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // A 200 body is read into strResult but not returned, so the caller
                            // learns of success only from the absence of a message box.
                            strResult = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                    }
                }
            }
        }

        public void checkStockModify(int type, int pcode, string dealdate, double qty)
        {
            string strSql = string.Empty;
            strSql = string.Format("SELECT SUM(u.c_qty) AS modify_qty FROM udi_stock AS u WHERE u.pcode = {0} AND u.in_type = 0",
                                pcode);
            Convert.ToInt32(GVar.Db.ExecuteScalar(strSql, false));

            if (type == 1)
            {
                strSql = "";
            }

        }

        /// <summary>
        /// Returns "" when the DI is not in product_m or nothing required is missing. It returns
        /// "해당없음" when the product uses no PI field at all. Otherwise it returns the missing field
        /// names joined by ", ". Example: a missing lot and use-by give "로트번호, 사용기한". It reads the
        /// current m_lotno/m_itemseq/m_manufym/m_timelimit, so those must be set first.
        /// </summary>
        public string CheckUDI(string _UDI_DI)
        {
            string strSql = string.Empty;
            string strReturn = string.Empty;
            // Quotes are doubled because the DI comes from a scanned barcode and is placed inside
            // a SQL string literal.
            strSql = "SELECT p.uselotno, p.useitemseq, p.usemanufym, p.usetimelimit FROM product_m AS p WHERE udi_di = '" + _UDI_DI?.Replace("'", "''") + "'";
            // The flags are read from product_m again on every call, so a change to a product's
            // flags takes effect at the next check.
            DataRow dr = GVar.Db.GetDataRow(strSql);

            if (dr == null)
            {
                return strReturn;
            }

            // Only the text "0" counts as not used here, and only "1" counts as used below. A flag
            // stored as anything else, such as a null column rendered as "", is neither required
            // nor allows the "해당없음" result.
            if (dr["uselotno"].ToString().Equals("0") && dr["useitemseq"].ToString().Equals("0") &&
                dr["usemanufym"].ToString().Equals("0") && dr["usetimelimit"].ToString().Equals("0"))
            {
                strReturn = "해당없음";
                return strReturn;
            }

            //유효한 UDI인 경우 미등록 정보가 있으면 정보를 입력하도록 함
            if (dr["uselotno"].ToString().Equals("1") && m_lotno.Equals(""))
            {
                // The lot is added without a leading separator because it comes first. Example: a
                // missing lot and serial give "로트번호, 일련번호".
                strReturn += "로트번호";

            }

            if (dr["useitemseq"].ToString().Equals("1") && m_itemseq.Equals(""))
            {
                strReturn += ", 일련번호";
            }

            if (dr["usemanufym"].ToString().Equals("1") && m_manufym.Equals(""))
            {
                strReturn += ", 제조연월";
            }

            if (dr["usetimelimit"].ToString().Equals("1") && m_timelimit.Equals(""))
            {
                strReturn += ", 사용기한";
            }

            // The names are appended with a leading ", " except the first, so a list that does not
            // include the lot starts with ", ". Example: ", 일련번호" becomes "일련번호".
            if (strReturn.Length > 2)
            {
                if (strReturn.Substring(0, 2).Equals(", "))
                {
                    strReturn = strReturn.Substring(2);
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Fallback parse for PIs written without the fixed leading layout. It overwrites the date
        /// fields and the lot/serial fields according to the product flags. It returns false only
        /// if the operator cancels the choice window.
        /// </summary>
        private bool BackReadUDI(DataRow dr, BizMode _bizmode)
        {
            // This reads the PI from its end: the last 8 characters, and the 8 before them, are
            // treated as two-digit AI plus six-digit date pairs. Example: PI "10AB21S9"+"17251231"
            // has length 16, the AI at length-8 is "17", and the use-by date becomes "251231". A
            // PI shorter than 8 characters (or 16 when both dates are used) makes Substring throw;
            // ReadUDI then catches it.
            int length = m_UDI_Pi.Length;
            // A one-element array keeps splitParts.Length at 1 when the lot/serial split below
            // does not run, so both Length tests near the end fail and no candidate is chosen.
            string[] splitParts = new string[1];
            if (dr["usetimelimit"].ToString().Equals("1"))
            {
                if (m_UDI_Pi.Substring(length - 8, 2).Equals("17"))
                {
                    m_timelimit = m_UDI_Pi.Substring(length - 6, 6);
                }
                else
                {
                    // When the use-by AI is not last, it is taken from the pair before it.
                    // Example: the PI "10AB"+"17251231"+"11250101" has length 20; "11" sits at 12,
                    // so the use-by value comes from 6-11, "251231".
                    m_timelimit = m_UDI_Pi.Substring(length - 14, 6);
                }
            }

            if (dr["usemanufym"].ToString().Equals("1"))
            {
                // In the same example the last pair starts with "11", so the manufacture value is
                // "250101", read from 14-19.
                if (m_UDI_Pi.Substring(length - 8, 2).Equals("11"))
                {
                    m_manufym = m_UDI_Pi.Substring(length - 6, 6);
                }
                else
                {
                    m_manufym = m_UDI_Pi.Substring(length - 14, 6);
                }
            }

            // Whatever is left after removing the date pairs (16 characters for two dates, 8 for
            // one) is taken as the lot/serial part.
            if (dr["usetimelimit"].ToString().Equals("1") && dr["usemanufym"].ToString().Equals("1"))
            {
                // For the example above the 16 date characters are removed, which leaves "10AB".
                m_UDI_1021 = m_UDI_Pi.Substring(0, m_UDI_Pi.Length - 16);
            }
            else if (dr["usetimelimit"].ToString().Equals("1") || dr["usemanufym"].ToString().Equals("1"))
            {
                m_UDI_1021 = m_UDI_Pi.Substring(0, m_UDI_Pi.Length - 8);
            }
            else
            {
                m_UDI_1021 = m_UDI_Pi;
            }

            if (dr["uselotno"].ToString().Equals("1") && dr["useitemseq"].ToString().Equals("0"))
            {
                // With only a lot in use, the first two characters are dropped as its AI, so
                // "10AB" gives "AB"; a remainder shorter than two characters throws.
                m_lotno = m_UDI_1021.Substring(2);
            }
            else if (dr["uselotno"].ToString().Equals("0") && dr["useitemseq"].ToString().Equals("1"))
            {
                // With only a serial in use, the same two-character cut applies; for example
                // "21S9" gives "S9".
                m_itemseq = m_UDI_1021.Substring(2);
            }
            else if (dr["uselotno"].ToString().Equals("1") && dr["useitemseq"].ToString().Equals("1"))
            {
                if (m_UDI_1021.Substring(0, 2).Equals("10"))
                {
                    // When both lot and serial are used, the part before the dates is cut at every
                    // occurrence of "21", and each cut is kept as one candidate pair. For
                    // "10AB21S9" the first "21" sits at index 4, so the lot candidate is "AB" and
                    // the serial candidate is "S9". A "21" that appears inside a value adds
                    // another candidate.
                    int cutIndex = 0;
                    // Splitting counts the occurrences of "21": the number of pieces minus one is
                    // the number of cut points, and one candidate pair is made for each cut.
                    // "10AB21S9" gives two pieces and therefore one pair.
                    splitParts = m_UDI_1021.Split(new string[] { "21" }, StringSplitOptions.None);
                    m_alotno = new string[splitParts.Length - 1];
                    m_aitemseq = new string[splitParts.Length - 1];
                    for (int i = 0; i < splitParts.Length - 1; i++)
                    {
                        // Each search starts one past the previous cut, and the first one starts
                        // at index 1, so a "21" at index 0 is never taken as a cut.
                        cutIndex = m_UDI_1021.IndexOf("21", cutIndex + 1);
                        m_alotno[i] = m_UDI_1021.Substring(0, cutIndex).Substring(2);
                        m_aitemseq[i] = m_UDI_1021.Substring(cutIndex).Substring(2);
                    }
                }
                else
                {
                    int cutIndex = 0;
                    splitParts = m_UDI_1021.Split(new string[] { "21" }, StringSplitOptions.None);
                    m_alotno = new string[splitParts.Length - 1];
                    m_aitemseq = new string[splitParts.Length - 1];
                    for (int i = 0; i < splitParts.Length - 1; i++)
                    {
                        cutIndex = m_UDI_1021.IndexOf("21", cutIndex + 1);
                        // In this branch the text before the cut is read as the serial and the
                        // text after it as the lot, and each still loses its first two characters.
                        m_aitemseq[i] = m_UDI_1021.Substring(0, cutIndex).Substring(2);
                        m_alotno[i] = m_UDI_1021.Substring(cutIndex).Substring(2);
                    }
                }
            }

            // Exactly one "21" in the lot/serial part gives two split pieces. That case is taken
            // directly. More than one "21" means the split is ambiguous, so the operator chooses
            // from the candidate arrays in the window.
            if (dr["uselotno"].ToString().Equals("1") && dr["useitemseq"].ToString().Equals("1") && splitParts.Length == 2)
            {
                // One cut point means one pair, which is used directly without asking the
                // operator; "10AB21S9" gives the lot "AB" and the serial "S9".
                m_lotno = m_alotno[0];
                m_itemseq = m_aitemseq[0];
            }
            else if (dr["uselotno"].ToString().Equals("1") && dr["useitemseq"].ToString().Equals("1") && splitParts.Length > 2)
            {
                // The window receives both candidate arrays. Whatever it returns, its own result
                // string included, is then overwritten by the rebuild that follows.
                RenlevikUdiDirectSaveWindow msb = new RenlevikUdiDirectSaveWindow(m_UDI_Di, m_manufym, m_timelimit, m_lotno, m_itemseq);
                msb.m_alotno = m_alotno;
                msb.m_aitemseq = m_aitemseq;
                msb.BizType = _bizmode;
                msb.Owner = Application.Current.MainWindow;
                if (msb.ShowDialog() != true)
                {
                    return false;
                }

                m_UDI_Di = msb.txtUDIDI.Text;
                m_manufym = msb.txtManufym.Text;
                m_timelimit = msb.txtTimelimit.Text;
                m_lotno = msb.txtLotno.Text;
                m_itemseq = msb.txtItemseq.Text;
                m_result = msb.resultUDI;
            }

            // The result is rebuilt in the order lot, serial, use-by, manufacture. This is a
            // different order from the GS1 path in ReadUDI, so the two routes can produce
            // different strings for the same fields.
            m_result = "(01)" + m_UDI_Di;
            // Example: the DI "08801234567890", lot "AB" and use-by "251231" give
            // "(01)08801234567890(10)AB(17)251231".
            if (m_lotno != string.Empty)
            {
                m_result = m_result + "(10)" + m_lotno;
            }
            if (m_itemseq != string.Empty)
            {
                m_result = m_result + "(21)" + m_itemseq;
            }
            if (m_timelimit != string.Empty)
            {
                m_result = m_result + "(17)" + m_timelimit;
            }
            if (m_manufym != string.Empty)
            {
                m_result = m_result + "(11)" + m_manufym;
            }
            return true;
        }


        /// <summary>
        /// 급여심사로 일반의약품여부 확인.
        /// </summary>
        /// <param name="_mcatCd">의료관계정보코드.</param>
        /// <returns></returns>
        public string mcatInfoService(string _mcatCd)

        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }

            // The query uses fixed values instead of _mcatCd.
            string route = "http://apis.data.go.kr/B551182/mcatInfoService/getPaymentNonPaymentList"; //API 서비스 이름(가져오고자 하는 항목)

            string serviceKey = "YOUR_SERVICE_KEY"; //이곳에 서비스 키(인증키) 입력

            // The key and the query values are joined as plain text, with nothing URL-encoded.
            string url = route + "?" + "ServiceKey=" + serviceKey;
            url = url + "&numOfRows=" + "10"; //한 페이지 결과 수
            url = url + "&pageNo=" + "1"; //현재 페이지 번호
            url = url + "&mcatCd=" + "C7703120"; // 의료관계정보코드
            //=================================
            string maxUnitPrice = string.Empty;

            // WebRequest.Create returns an HttpWebRequest for an http address, so the cast holds.
            // No Accept header or bearer token is sent to this service.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET"; //get방식으로 진행
            string strResult = string.Empty;

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = sr.ReadToEnd();
                        }

                        XmlDocument doc = new XmlDocument();
                        // An empty or non-XML body makes LoadXml throw XmlException, which the
                        // WebException handler below does not catch.
                        doc.LoadXml(strResult);

                        // Json.NET turns the XmlDocument into JSON with the root element as the
                        // top-level property, which is why the path below starts at "response".
                        var json = JsonConvert.SerializeObject(doc, Newtonsoft.Json.Formatting.Indented);
                        var jsonReply = JObject.Parse(json);
                        // The XML reply is converted to JSON and this path is read from it. If
                        // "item" is an array or any node is missing, the access throws, and it is
                        // not a WebException.
                        var maxUnitPriceToken = jsonReply["response"]["body"]["items"]["item"]["mxUnprc"];
                        // The price is returned as the token's text; on any handled error the
                        // empty string set above is returned instead.
                        maxUnitPrice = maxUnitPriceToken.ToString();
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return maxUnitPrice;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            // A 401 from this service also drops the supply service's bearer
                            // token, so the next ObtainAccessToken call fetches a new one.
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                    }
                }
            }
            return maxUnitPrice;
        }


        /// <summary>
        /// 할증 여부 가져오기
        /// </summary>
        /// <param name="_divCd"></param>
        /// <returns></returns>
        public string NdrgStdInfoService(string _divCd)
        {
            if (Boolean.Parse(GVar.ConfigPC.GetValue("UDI보안프로토콜사용", "True")))
            {
                try
                {
                    ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0xc00 | 0x3000);
                }
                catch (Exception)
                {
                    MessageBox.Show("보안 프로토콜을 사용할 수 없습니다. 환경설정에서 의료기기보안프로토콜을 해제해주세요.");
                }
            }

            // Same request pattern as mcatInfoService: a GET with fixed query values and no bearer
            // token.
            string route = "http://apis.data.go.kr/B551182/NdrgStdInfoService/getNdrgPayList"; //API 서비스 이름(가져오고자 하는 항목)

            string serviceKey = "YOUR_SERVICE_KEY"; //이곳에 서비스 키(인증키) 입력

            string url = route + "?" + "ServiceKey=" + serviceKey;
            url = url + "&pageNo=" + "1"; //현재 페이지 번호
            url = url + "&numOfRows=" + "10"; //한 페이지 결과 수
            url = url + "&adtStaDd=20230401"; //적용 시작일자
            url = url + "&divCd=B0550206";

            //=================================
            string strResult = string.Empty;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET"; //get방식으로 진행
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        // The body is read and discarded, so the method always returns the empty
                        // string.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            sr.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    if (httpResponse == null)
                    {
                        return strResult;
                    }
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string errResponse = reader.ReadToEnd();
                        if (errResponse.Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else if (errResponse.Contains("401"))
                        {
                            MessageBox.Show("보안 토큰이 만료되었습니다. 다시 시도해주세요.");
                            MdeqauthInfo = null;
                        }
                        else
                        {
                            MessageBox.Show(errResponse.Split(',')[0].Substring(11));
                        }
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// rcpersalarycode의 정보조회
        /// </summary>
        /// <param name="_rcpersalarycode"></param>
        public DataRow ObtainRcperSalary(string _rcpersalarycode)
        {
            /***************************************
            //Query 선언
              ***************************************/
            string strSql = string.Empty;
            // Quotes are doubled because the code is placed inside a SQL string literal.
            strSql = "SELECT * FROM medical_device_price_list WHERE rcpersalarycode = '" + _rcpersalarycode?.Replace("'", "''") + "'";

            // Every column of medical_device_price_list is selected, and whatever row GetDataRow
            // yields for the code is handed back unchanged.
            return GVar.Db.GetDataRow(strSql);
        }

        /// <summary>
        /// Bound from the token reply by property name; the snake-case names match the reply's keys
        /// directly, so no JsonProperty attributes are needed.
        /// </summary>
        public class RenlevikAuthInfo
        {
            public string access_token { get; set; }
            public string token_type { get; set; }
            /// <summary>
            /// Lifetime in seconds as sent by the server; ObtainAccessToken adds it to the local
            /// clock to get expires_end. Example: 3600 gives an expiry one hour after the reply was
            /// parsed.
            /// </summary>
            public int expires_in { get; set; }
            public string scope { get; set; }
            /// <summary>
            /// This is not part of the server reply. It is filled in locally from expires_in when
            /// the token arrives.
            /// </summary>
            public DateTime expires_end { get; set; }

        }

        /// <summary>
        /// Bound from one item of the product lookup reply by property name. The object-typed
        /// members accept any JSON value, whether a boolean, a string or null.
        /// </summary>
        public class RenlevikUDICodeInfo
        {
            public int meddevItemSeq { get; set; }
            public int seq { get; set; }
            public int udiDiSeq { get; set; }
            public string entpName { get; set; }
            public string cobTypeName { get; set; }
            public string itemName { get; set; }
            public string typeName { get; set; }
            public string brandName { get; set; }
            public string permitNo { get; set; }
            public string meaClassNo { get; set; }
            public string grade { get; set; }
            public string useLotNo { get; set; }
            public string useItemSeq { get; set; }
            public string useManufYm { get; set; }
            public string useTimeLimit { get; set; }
            public int packQuantity { get; set; }
            public object userSterilizationYn { get; set; }
            public object kitYn { get; set; }
            public object isRcperSalaryTarget { get; set; }
            public string rcperSalaryCd { get; set; }

        }
        /// <summary>
        /// Its property names match the keys that ReportRegister writes into its hand-built body.
        /// </summary>
        public class RenlevikReportInfo
        {
            public string suplyContStdmt { get; set; }
            public string suplyFlagCode { get; set; }
            public string suplyTypeCode { get; set; }
            public int meddevItemSeq { get; set; }
            public int seq { get; set; }
            public int udiDiSeq { get; set; }
            public string stdCode { get; set; }
            public string udiDiCode { get; set; }
            public string udiPiCode { get; set; }
            public string lotNo { get; set; }
            public string itemSeq { get; set; }
            public string manufYm { get; set; }
            public string useTmlmt { get; set; }
            public string bcncCode { get; set; }
            public bool isDiffDvyfg { get; set; }
            public string dvyfgPlaceBcncCode { get; set; }
            public string suplyDate { get; set; }
            public string suplyQty { get; set; }
            public string indvdlzSuplyQty { get; set; }
            public string suplyUntpc { get; set; }
            public string suplyAmt { get; set; }
            public string remark { get; set; }
        }

        /// <summary>
        /// One entry of the reimbursement lookup reply; ObtainRcperSalaryCode reads only
        /// RcperSalarys from it.
        /// </summary>
        public class Item
        {
            [JsonProperty("udiDiSeq")]
            public int UdiDiSeq { get; set; }

            [JsonProperty("productItemInfo")]
            public ProductItemInfo ProductItemInfo { get; set; }

            [JsonProperty("meddevItemSeq")]
            public int MeddevItemSeq { get; set; }

            [JsonProperty("mebTypeSeq")]
            public int MebTypeSeq { get; set; }

            [JsonProperty("udiDiCode")]
            public string UdiDiCode { get; set; }

            [JsonProperty("codeSystemFlag")]
            public string CodeSystemFlag { get; set; }

            [JsonProperty("packQuantity")]
            public int PackQuantity { get; set; }

            [JsonProperty("isUseEnd")]
            public object IsUseEnd { get; set; }

            [JsonProperty("useEndDate")]
            public string UseEndDate { get; set; }

            [JsonProperty("useEndReason")]
            public string UseEndReason { get; set; }

            [JsonProperty("unityInfoRegisted")]
            public object UnityInfoRegisted { get; set; }

            [JsonProperty("unityInfoRegistComptDate")]
            public string UnityInfoRegistComptDate { get; set; }

            [JsonProperty("isSupplyHist")]
            public object IsSupplyHist { get; set; }

            [JsonProperty("useLotNo")]
            public object UseLotNo { get; set; }

            [JsonProperty("useItemSeq")]
            public object UseItemSeq { get; set; }

            [JsonProperty("useManufYm")]
            public object UseManufYm { get; set; }

            [JsonProperty("useTimeLimit")]
            public object UseTimeLimit { get; set; }

            [JsonProperty("isSterilizationMeddev")]
            public object IsSterilizationMeddev { get; set; }

            [JsonProperty("needSterilization")]
            public object NeedSterilization { get; set; }

            [JsonProperty("sterilizationMethods")]
            public List<object> SterilizationMethods { get; set; }

            [JsonProperty("isRcperSalaryTarget")]
            public object IsRcperSalaryTarget { get; set; }

            /// <summary>
            /// The list order decides which code ObtainRcperSalaryCode returns, because it takes
            /// element 0.
            /// </summary>
            [JsonProperty("rcperSalarys")]
            public List<RcperSalary> RcperSalarys { get; set; }

            [JsonProperty("rcperSalaryCodeNoinputReas")]
            public string RcperSalaryCodeNoinputReas { get; set; }

            [JsonProperty("includeLatex")]
            public object IncludeLatex { get; set; }

            [JsonProperty("includePhthalate")]
            public object IncludePhthalate { get; set; }

            [JsonProperty("mriSafeExpsrCode")]
            public string MriSafeExpsrCode { get; set; }

            [JsonProperty("swVer")]
            public string SwVer { get; set; }

            [JsonProperty("itemAddDescription")]
            public string ItemAddDescription { get; set; }

            [JsonProperty("warnTabooDetail")]
            public string WarnTabooDetail { get; set; }

            [JsonProperty("storageCond")]
            public string StorageCond { get; set; }

            [JsonProperty("distbTreatCond")]
            public string DistbTreatCond { get; set; }

            [JsonProperty("managerTelNo")]
            public string ManagerTelNo { get; set; }

            [JsonProperty("managerEmail")]
            public string ManagerEmail { get; set; }

            [JsonProperty("consumerStateCenterName")]
            public string ConsumerStateCenterName { get; set; }

            [JsonProperty("consumerStateCnterTelNo")]
            public string ConsumerStateCnterTelNo { get; set; }

            [JsonProperty("registDate")]
            public string RegistDate { get; set; }

            [JsonProperty("userSterilizationYn")]
            public object UserSterilizationYn { get; set; }

            [JsonProperty("kitYn")]
            public object KitYn { get; set; }
        }

        public class ProductItemInfo
        {
            /// <summary>
            /// MeddevItemSeq is bound as a string here, while Item and RenlevikUDICodeInfo bind the
            /// same key as int.
            /// </summary>
            [JsonProperty("meddevItemSeq")]
            public string MeddevItemSeq { get; set; }

            [JsonProperty("itemName")]
            public string ItemName { get; set; }

            [JsonProperty("grade")]
            public string Grade { get; set; }

            [JsonProperty("meddevItemNo")]
            public string MeddevItemNo { get; set; }

            [JsonProperty("permitDate")]
            public string PermitDate { get; set; }

            [JsonProperty("mebTypeName")]
            public string MebTypeName { get; set; }

            [JsonProperty("isForExport")]
            public bool IsForExport { get; set; }

            [JsonProperty("cobFlagCode")]
            public object CobFlagCode { get; set; }
        }

        /// <summary>
        /// One reimbursement code entry; Code is the value handed back to callers of
        /// ObtainRcperSalaryCode.
        /// </summary>
        public class RcperSalary
        {
            [JsonProperty("order")]
            public int Order { get; set; }

            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("mlsfcName")]
            public string MlsfcName { get; set; }
        }

        public class Root
        {
            [JsonProperty("items")]
            public List<Item> Items { get; set; }
        }

        /// <summary>
        /// Wrapper for the report-summary reply; only its items array is bound.
        /// </summary>
        public class ReportRoot
        {
            [JsonProperty("items")]
            public List<ReportList> Items { get; set; }
        }

        public class ReportList
        {
            /// <summary>
            /// These names are lower-case, unlike the other DTOs. Json.NET matching is
            /// case-insensitive by default, so camel-case keys still bind.
            /// </summary>
            [JsonProperty("suplycontstdmt")]
            public string suplyContStdmt { get; set; }

            [JsonProperty("reportstatus")]
            public string reportStatus { get; set; }

            [JsonProperty("lastreporttime")]
            public string lastreporttime { get; set; }

            [JsonProperty("suplycnt")]
            public string suplyCnt { get; set; }

            [JsonProperty("reportcnt")]
            public string reportCnt { get; set; }

            [JsonProperty("lastReportDateLimit")]
            public string lastReportDateLimit { get; set; }
        }

        /// <summary>
        /// Bound by property name from the partner search reply; every field, taxNo included, is
        /// text.
        /// </summary>
        public class RenlevikCustinfo
        {
            public string no { get; set; }
            public string bcncUnityCompanySeqs { get; set; }
            public string bcncCode { get; set; }
            public string companyName { get; set; }
            public string bossName { get; set; }
            public string bcncCobFlagCodeNm { get; set; }
            public string bcncCobDetailName { get; set; }
            public string hptlSymbl { get; set; }
            public string area { get; set; }
            public string entpAddr { get; set; }
            public string entpAddr1 { get; set; }
            public string entpAddr2 { get; set; }
            public string taxNo { get; set; }
        }

        /// <summary>
        /// Wrapper for ObtainbcncAll's reply. totalElements is bound as a string, so a numeric JSON
        /// value arrives as its text.
        /// </summary>
        public class CustRoot
        {
            [JsonProperty("totalElements")]
            public string totalElements { get; set; }

            [JsonProperty("items")]
            public List<CustList> Items { get; set; }

        }
        public class CustList
        {
            /// <summary>
            /// The JSON "no" field is mapped to a property named reportStatus.
            /// </summary>
            [JsonProperty("no")]
            public string reportStatus { get; set; }

            [JsonProperty("bcncUnityCompanySeqs")]
            public string bcncUnityCompanySeqs { get; set; }

            [JsonProperty("bcncCode")]
            public string bcncCode { get; set; }

            [JsonProperty("companyName")]
            public string companyName { get; set; }

            [JsonProperty("bossName")]
            public string bossName { get; set; }

            [JsonProperty("bcncCobFlagCodeNm")]
            public string bcncCobFlagCodeNm { get; set; }

            [JsonProperty("bcncCobDetailName")]
            public string bcncCobDetailName { get; set; }

            [JsonProperty("hptlSymbl")]
            public string hptlSymbl { get; set; }

            [JsonProperty("area")]
            public string area { get; set; }

            [JsonProperty("entpAddr")]
            public string entpAddr { get; set; }

            [JsonProperty("entpAddr1")]
            public string entpAddr1 { get; set; }

            [JsonProperty("entpAddr2")]
            public string entpAddr2 { get; set; }

            [JsonProperty("taxNo")]
            public string taxNo { get; set; }
        }

        public class RenlevikRcperSalarys
        {
            public string udiDiSeq { get; set; }
        }

        /// <summary>
        /// Both values are kept as text even when the reply sends them as numbers, since Json.NET
        /// converts a JSON number to its string form when the target property is a string.
        /// </summary>
        public class RenlevikResultInfo
        {
            public string suplyContSeq { get; set; }
            public string suplyContStdmt { get; set; }
        }
    }
}
