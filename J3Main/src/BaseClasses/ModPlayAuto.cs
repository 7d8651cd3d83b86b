/*
 * Connects the application to a remote product and order REST service through one lazily created
 * shared instance. RequestPlayAuto first loads an API key from the playauto_key table into
 * PlayAutoOauthInfo. Every HTTP helper sends that key in an X-API-KEY header, so those helpers
 * need a successful RequestPlayAuto beforehand. Search methods call the GET helpers, parse the
 * JSON with Newtonsoft and copy its fields into DataTables whose columns come from the
 * GetPlayAuto...EmptyTable builders. The sync methods keep the local mapping tables playauto_prod,
 * playauto_prod2 and playauto_usermapping current by deleting matching rows and then inserting
 * fresh ones.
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
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using J3Main.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Keeps the loaded key as instance state shared by every caller of Instance. A later
    /// RequestPlayAuto that finds a row for another ocode replaces the key used by all following
    /// requests.
    /// </summary>
    public class ModPlayAuto
    {
        #region 필드

        /// <summary>
        /// Stores the ocode given to the most recent RequestPlayAuto call, which that method passes
        /// on when loading the key.
        /// </summary>
        private int m_oCode;

        #endregion

        #region 프로퍼티

        /// <summary>
        /// Null until PlayAutoAppInfo finds a key row. The setter is private, so only that lookup
        /// replaces it, and each HTTP helper reads Api_key from it when building its request.
        /// </summary>
        public PlayAutoInfo PlayAutoOauthInfo { get; private set; }

        #endregion

        #region 싱글톤 패턴

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode runs the factory once, on the first read
        /// of Instance, and hands every caller the same object afterwards.
        /// </summary>
        private static readonly Lazy<ModPlayAuto> instance = new Lazy<ModPlayAuto>(
         () => new ModPlayAuto());

        public static ModPlayAuto Instance
        {
            get
            {
                // Reading Value here triggers construction on first access; later reads return the
                // cached instance.
                return instance.Value;
            }
        }

        /// <summary>
        /// Private, so the shared Instance property is the only way to get an object.
        /// </summary>
        private ModPlayAuto()
        {
        }

        #endregion

        #region 외부 ApiKey 가져오기

        public bool RequestPlayAuto(Database _db, int _oCode = 1)
        {
            // Remembered before the lookup, so the chosen ocode stays on the instance after the
            // call.
            m_oCode = _oCode;

            // Loads the key row for this ocode; on success it replaces PlayAutoOauthInfo with a
            // new object.
            this.PlayAutoAppInfo(_db, m_oCode);

            // The result reflects the property, not this lookup alone. When no row is found for
            // the ocode, PlayAutoAppInfo leaves the property unchanged, so a key loaded by an
            // earlier call still makes this return true.
            if (PlayAutoOauthInfo != null)
                return true;

            return false;
        }

        // 플레이오토 인증키 조회
        private void PlayAutoAppInfo(Database _db, int _oCode = 1)
        {
            // The integer ocode is formatted straight into the filter; with the default of 1 the
            // query reads the rows whose ocode is 1.
            string sQry = String.Format("SELECT code, api_key, ocode FROM playauto_key WHERE ocode = {0}", _oCode);

            DataTable dtbl = _db.GetDataTable(sQry, true, false);

            // A null table and an empty table both end the lookup without touching
            // PlayAutoOauthInfo, which is how RequestPlayAuto reports false when nothing was
            // loaded before.
            if (dtbl == null)
                return;

            if (dtbl.Rows.Count < 1)
                return;

            // When several rows share the ocode, only the first row is used. Of the key fields
            // only Api_key is filled; the other properties keep their defaults.
            PlayAutoOauthInfo = new PlayAutoInfo();
            PlayAutoOauthInfo.Api_key = dtbl.Rows[0]["api_key"].ToString();
        }

        // 플레이오토 인증키 체크
        public bool CheckApiYn(Database _db)
        {
            // Returns true when GetRowCount reports at least one row in playauto_key. Unlike
            // PlayAutoAppInfo it passes no ocode and does not load anything into
            // PlayAutoOauthInfo.
            if (_db.GetRowCount("playauto_key", "", false) > 0)
                return true;

            return false;
        }

        //플레이오토 목록 조회
        private JArray GetPlayAutoMallJsonArray(string _sParam)
        {
            try
            {
                // Every list request waits 300 ms before it is built, so back-to-back calls, such
                // as the paging loop in PlayAutoOrderSearchTotal, are spaced at least that far
                // apart.
                Thread.Sleep(300);

                // _sParam is the relative path appended to the fixed base address. It may carry
                // its own query string, as the order search pages do.
                var request = (HttpWebRequest)HttpWebRequest.Create("https://playauto-api.playauto.co.kr/emp/v1/" + _sParam);
                request.Method = "GET";
                request.ContentType = "application/json";
                // Reading Api_key throws when PlayAutoOauthInfo is still null, and that exception
                // lands in the catch below. When the object exists but Api_key is null, an empty
                // header value is sent instead.
                request.Headers.Add("X-API-KEY", PlayAutoOauthInfo.Api_key ?? "");

                // HttpWebRequest.GetResponse throws a WebException for error status codes, so
                // those failures also end in the catch rather than reaching the status check.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // Catches the remaining non-200 success codes, such as 204, and turns them
                    // into null without a message.
                    if (response.StatusCode != HttpStatusCode.OK)
                        return null;

                    using (var objStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(objStream, Encoding.UTF8))
                        using (JsonTextReader jsonReader = new JsonTextReader(reader))
                        {
                            // The body is deserialized straight from the stream as a JArray. A
                            // body whose top level is an object fails here and is reported through
                            // the catch.
                            JsonSerializer serializer = new JsonSerializer();

                            return serializer.Deserialize<JArray>(jsonReader);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Shows the exception text and returns null. Callers see null for network, status
                // and parse failures alike, and the user has already been told about thrown
                // errors.
                MessageBox.Show(e.Message);
                return null;
            }
            
        }

        //플레이오토 단건 조회
        private JObject GetPlayAutoMallJson(string _sParam)
        {
            // Uses the same 300 ms spacing as the list helper. This helper has no try block, so
            // GetResponse exceptions propagate to the caller's handler.
            Thread.Sleep(300);

            var request = (HttpWebRequest)HttpWebRequest.Create("https://playauto-api.playauto.co.kr/emp/v1/" + _sParam);
            request.Method = "GET";
            request.ContentType = "application/json";
            // As in the list helper, this throws when RequestPlayAuto has not yet loaded a key
            // object.
            request.Headers.Add("X-API-KEY", PlayAutoOauthInfo.Api_key ?? "");

            // Starts empty, so a non-200 success status, which skips the read, falls through to
            // the null return below.
            string sResponse = string.Empty;

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // Only a 200 response is read; any other success status leaves sResponse empty.
                if (response.StatusCode == HttpStatusCode.OK)
                    sResponse = reader.ReadToEnd();

                if (sResponse.Equals(string.Empty))
                    return null;

                // When the whole body is wrapped in an array, the brackets are trimmed and only
                // the first object is kept. For example, [{"a":1},{"a":2}] is trimmed to
                // {"a":1},{"a":2}, and JsonFinialCheck returns {"a":1}. An empty array [] leaves
                // an empty string, which JObject.Parse rejects with an exception for the caller.
                if (sResponse.Length > 1 && sResponse.Substring(0, 1) == "[" && sResponse.Substring(sResponse.Length - 1, 1) == "]")
                    sResponse = JsonFinialCheck(sResponse.TrimStart('[').TrimEnd(']'));

                // Any text that is not a single JSON object after that step makes JObject.Parse
                // throw, and the exception reaches the caller.
                return JObject.Parse(sResponse);
            }
        }

        /// <summary>
        /// Returns the prefix of msg that ends where the first top-level object closes, counting
        /// braces only outside string literals. Trace for {"a":"}"},{"b":1}: the first brace sets
        /// depth 1, the quoted } is skipped as string content, and the next brace brings depth back
        /// to 0, so the loop stops and returns {"a":"}"}.
        /// </summary>
        internal static string JsonFinialCheck(string msg)
        {
            string json = string.Empty;
            char[] cArrMsg = msg.ToCharArray();

            bool bYn = true;
            // iDepth counts the open braces seen outside strings. bInStr and bEsc track whether
            // the scan is inside a quoted string and whether the previous character was a
            // backslash.
            int iDepth = 0;
            bool bInStr = false, bEsc = false;
            foreach (char chars in cArrMsg)
            {
                if (bYn == true)
                {
                    // The character is appended before it is classified, so the closing brace that
                    // ends the object is part of the result.
                    json += chars.ToString();

                    // An escaped character inside a string is taken as is, so \" does not end the
                    // string and the second backslash of \\ does not start a new escape.
                    if (bEsc)
                        bEsc = false;
                    else if (bInStr)
                    {
                        if (chars == '\\')
                            bEsc = true;
                        else if (chars == '"')
                            bInStr = false;
                    }
                    else if (chars == '"')
                        bInStr = true;
                    else if (chars == '{')
                        iDepth++;
                    else if (chars == '}' && --iDepth == 0)
                        break;
                }
            }

            // If no object closes, the whole input is returned; an empty input gives an empty
            // string.
            return json;
        }

        //플레이오토 상품 업데이트
        public JObject UpdatePlayAutoMallJson(string _sData)
        {
            // Sends a PATCH to the product endpoint with _sData as the JSON body. Unlike the GET
            // helpers, it does not wait 300 ms first.
            var request = (HttpWebRequest)HttpWebRequest.Create("https://playauto-api.playauto.co.kr/emp/v1/prods");
            request.Method = "PATCH";
            // Declares UTF-8 to match the encoder used for the body below.
            request.ContentType = "application/json; charset=UTF-8;";
            request.Headers.Add("X-API-KEY", PlayAutoOauthInfo.Api_key ?? "");

            var bytes = Encoding.UTF8.GetBytes(_sData);
            // ContentLength must be the byte count, not the character count. A Korean syllable
            // takes 3 bytes in UTF-8, so a 10-character body with 4 such syllables and 6 ASCII
            // characters is 6 + 12 = 18 bytes.
            request.ContentLength = bytes.Length;

            // The body must be written and the stream closed before GetResponse is called; the
            // using block closes it here.
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            string sResponse = string.Empty;

            // Error status codes throw from GetResponse and propagate, since this method has no
            // try block; callers must handle them.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // Response handling matches GetPlayAutoMallJson: a non-200 success status gives
                // null, an array is reduced to its first object, and the rest is parsed as one
                // object.
                if (response.StatusCode == HttpStatusCode.OK)
                    sResponse = reader.ReadToEnd();

                if (sResponse.Equals(string.Empty))
                    return null;

                if (sResponse.Length > 1 && sResponse.Substring(0, 1) == "[" && sResponse.Substring(sResponse.Length - 1, 1) == "]")
                    sResponse = JsonFinialCheck(sResponse.TrimStart('[').TrimEnd(']'));

                return JObject.Parse(sResponse);
            }
        }

        #region 동기화(출력 DataTable)

        /// <summary>
        /// 플레이오토 동기화 정보 조회
        /// </summary>
        /// 
        /// <remarks>
        /// 플레이오토 동기화 정보 조회
        /// </remarks>
        /// 
        /// <param name="_sMasterCode">마스터코드</param>
        /// <param name="_sManage_Code">옵션관리코드</param>
        /// <param name="_bOptYn">옵션 동기화 여부</param>
        /// <param name="_bMsgYn">메시지 표시 여부</param>
        ///  
        public DataTable PlayAutoSyncProdSearch(string _sMasterCode, string _sManage_Code, bool _bOptYn=false, bool _bMsgYn=false)
        {
            try
            {
                DataTable dTbl = null;
                JObject jsonResults = new JObject();

                string Url = string.Empty;
                // The master code becomes the path segment, so master code M100 requests
                // prods/M100.
                Url = "prods/";
                Url += _sMasterCode;

                // Exceptions from GetPlayAutoMallJson, including error status codes, are caught at
                // the end of this method and turned into null. A message appears only when _bMsgYn
                // is true.
                jsonResults = GetPlayAutoMallJson(Url);

                // Null here means a non-200 success status or an empty body.
                if (jsonResults == null)
                    return null;

                //데이터 출력 테이블 생성
                dTbl = GetPlayAutoProdSearchEmptyTable().Copy();

                //옵션 있는 품목 옵션관리코드로 조회 했을 경우
                if (jsonResults.SelectToken("Opts").Count() > 1 && _bOptYn==false)
                {
                    // Branch for a product with several options when _bOptYn is false. It yields
                    // exactly one row, for the option whose manage_code equals _sManage_Code. If
                    // Opts is missing, SelectToken returns null and the Count call in the
                    // condition throws, so the method returns null through the catch.
                    DataRow row = dTbl.NewRow();

                    // The indexer on jsonResults returns null for an absent property, and calling
                    // ToString on it throws. Any missing product field therefore makes the whole
                    // call return null through the catch.
                    row["MasterCode"] = jsonResults["MasterCode"].ToString();
                    row["Userid"] = jsonResults["Userid"].ToString();
                    row["ProdName"] = jsonResults["ProdName"].ToString();
                    row["ProdNameShort"] = jsonResults["ProdNameShort"].ToString();
                    row["Model"] = jsonResults["Model"].ToString();
                    row["Brand"] = jsonResults["Brand"].ToString();
                    row["Maker"] = jsonResults["Maker"].ToString();
                    row["MadeIn"] = jsonResults["MadeIn"].ToString();
                    row["MadeDate"] = jsonResults["MadeDate"].ToString();
                    row["ExprDate"] = jsonResults["ExprDate"].ToString();
                    row["TaxType"] = jsonResults["TaxType"].ToString();

                    // Count and the prices go through the GMod conversions into double columns;
                    // Count is converted as an int first.
                    row["Count"] = GMod.ConvertToInt(jsonResults["Count"]);
                    row["Price"] = GMod.ConvertToDouble(jsonResults["Price"]);
                    row["CostPrice"] = GMod.ConvertToDouble(jsonResults["CostPrice"]);
                    row["SupplyPrice"] = GMod.ConvertToDouble(jsonResults["SupplyPrice"]);
                    row["StreetPrice"] = GMod.ConvertToDouble(jsonResults["StreetPrice"]);

                    row["ProdNameAd"] = jsonResults["ProdNameAd"].ToString();
                    row["Keyword1"] = jsonResults["Keyword1"].ToString();
                    row["Keyword2"] = jsonResults["Keyword2"].ToString();
                    row["Keyword3"] = jsonResults["Keyword3"].ToString();
                    row["Keyword4"] = jsonResults["Keyword4"].ToString();
                    row["Keyword5"] = jsonResults["Keyword5"].ToString();

                    row["DelivMethod"] = jsonResults["DelivMethod"].ToString();
                    row["DelivPrice"] = jsonResults["DelivPrice"].ToString();

                    row["Bonus"] = jsonResults["Bonus"].ToString();    //사은품

                    row["OptSelectType"] = jsonResults["OptSelectType"].ToString();

                    // A JSONPath filter that selects the option whose manage_code equals the given
                    // code, built by placing _sManage_Code between single quotes.
                    JToken jsonOpt = jsonResults.SelectToken(
                                           "$.Opts[?(@.manage_code == '" + _sManage_Code + "')]");

                    // When no option matches, the row is discarded and the caller gets null rather
                    // than a product-only row.
                    if (jsonOpt == null)
                        return null;

                    row["OptCode"] = jsonOpt["code"].ToString();
                    row["OptType"] = jsonOpt["type"].ToString();
                    // The display name joins the three option values with no separator. For
                    // example, opt1 Red, opt2 L and an empty opt3 give RedL.
                    row["OptName"] = jsonOpt["opt1"].ToString() +
                                                jsonOpt["opt2"].ToString() +
                                                jsonOpt["opt3"].ToString();

                    row["OptTitle1"] = jsonOpt["title1"].ToString();
                    row["Opt1"] = jsonOpt["opt1"].ToString();
                    row["OptTitle2"] = jsonOpt["title2"].ToString();
                    row["Opt2"] = jsonOpt["opt2"].ToString();
                    row["OptTitle3"] = jsonOpt["title3"].ToString();
                    row["Opt3"] = jsonOpt["opt3"].ToString();
                    // OptPrice, OptStock and Optsoldout are numeric columns, so the DataRow
                    // converts the strings written here to the column type on assignment. A value
                    // that does not convert throws and ends in the catch.
                    row["OptPrice"] = jsonOpt["price"].ToString();

                    row["OptStock"] = jsonOpt["stock"].ToString();
                    row["OptWeight"] = jsonOpt["weight"].ToString();
                    row["Optsoldout"] = jsonOpt["soldout"].ToString();

                    row["Optmanage_code"] = jsonOpt["manage_code"];
                    row["Optbarcode_user"] = jsonOpt["barcode_user"];

                    dTbl.Rows.Add(row);
                }
                //옵션 있는 품목 옵션 동기화 옵션으로 조회 했을 경우
                else if (jsonResults.SelectToken("Opts").Count() > 1 & _bOptYn==true)
                {
                    // The options are copied into an array once, so each iteration can index them
                    // by i. The loop bound evaluates the same path and gives the same count.
                    JToken[] jsonOpts = jsonResults.SelectToken ("$.Opts").ToArray();

                    for (int i = 0; i < jsonResults.SelectToken("$.Opts").Count(); i++)
                    {
                        DataRow row = dTbl.NewRow();

                        row["MasterCode"] = jsonResults["MasterCode"].ToString();
                        row["Userid"] = jsonResults["Userid"].ToString();
                        row["ProdName"] = jsonResults["ProdName"].ToString();
                        row["ProdNameShort"] = jsonResults["ProdNameShort"].ToString();
                        row["Model"] = jsonResults["Model"].ToString();
                        row["Brand"] = jsonResults["Brand"].ToString();
                        row["Maker"] = jsonResults["Maker"].ToString();
                        row["MadeIn"] = jsonResults["MadeIn"].ToString();
                        row["MadeDate"] = jsonResults["MadeDate"].ToString();
                        row["ExprDate"] = jsonResults["ExprDate"].ToString();
                        row["TaxType"] = jsonResults["TaxType"].ToString();

                        row["Count"] = GMod.ConvertToInt(jsonResults["Count"]);
                        row["Price"] = GMod.ConvertToDouble(jsonResults["Price"]);
                        row["CostPrice"] = GMod.ConvertToDouble(jsonResults["CostPrice"]);
                        row["SupplyPrice"] = GMod.ConvertToDouble(jsonResults["SupplyPrice"]);
                        row["StreetPrice"] = GMod.ConvertToDouble(jsonResults["StreetPrice"]);

                        row["ProdNameAd"] = jsonResults["ProdNameAd"].ToString();
                        row["Keyword1"] = jsonResults["Keyword1"].ToString();
                        row["Keyword2"] = jsonResults["Keyword2"].ToString();
                        row["Keyword3"] = jsonResults["Keyword3"].ToString();
                        row["Keyword4"] = jsonResults["Keyword4"].ToString();
                        row["Keyword5"] = jsonResults["Keyword5"].ToString();

                        row["DelivMethod"] = jsonResults["DelivMethod"].ToString();
                        row["DelivPrice"] = jsonResults["DelivPrice"].ToString();

                        row["Bonus"] = jsonResults["Bonus"].ToString();    //사은품

                        row["OptSelectType"] = jsonResults["OptSelectType"].ToString();
                        // Option values come from the i-th element, so row order follows the order
                        // of Opts in the response: three options yield three rows in that order.
                        row["OptCode"] = jsonOpts[i]["code"].ToString();
                        row["OptType"] = jsonOpts[i]["type"].ToString();
                        row["OptName"] = jsonOpts[i]["opt1"].ToString() +
                                                    jsonOpts[i]["opt2"].ToString() +
                                                    jsonOpts[i]["opt3"].ToString();

                        row["OptTitle1"] = jsonOpts[i]["title1"].ToString();
                        row["Opt1"] = jsonOpts[i]["opt1"].ToString();
                        row["OptTitle2"] = jsonOpts[i]["title2"].ToString();
                        row["Opt2"] = jsonOpts[i]["opt2"].ToString();
                        row["OptTitle3"] = jsonOpts[i]["title3"].ToString();
                        row["Opt3"] = jsonOpts[i]["opt3"].ToString();
                        row["OptPrice"] = jsonOpts[i]["price"].ToString();

                        row["OptStock"] = jsonOpts[i]["stock"].ToString();
                        row["OptWeight"] = jsonOpts[i]["weight"].ToString();
                        row["Optsoldout"] = jsonOpts[i]["soldout"].ToString();

                        row["Optmanage_code"] = jsonOpts[i]["manage_code"];
                        row["Optbarcode_user"] = jsonOpts[i]["barcode_user"];

                        dTbl.Rows.Add(row);
                    }

                }
                //옵션이 하나인 품목일 경우
                else if (jsonResults.SelectToken("Opts").Count() == 1)
                {
                    DataRow row = dTbl.NewRow();

                    row["MasterCode"] = jsonResults["MasterCode"].ToString();
                    row["Userid"] = jsonResults["Userid"].ToString();
                    row["ProdName"] = jsonResults["ProdName"].ToString();
                    row["ProdNameShort"] = jsonResults["ProdNameShort"].ToString();
                    row["Model"] = jsonResults["Model"].ToString();
                    row["Brand"] = jsonResults["Brand"].ToString();
                    row["Maker"] = jsonResults["Maker"].ToString();
                    row["MadeIn"] = jsonResults["MadeIn"].ToString();
                    row["MadeDate"] = jsonResults["MadeDate"].ToString();
                    row["ExprDate"] = jsonResults["ExprDate"].ToString();
                    row["TaxType"] = jsonResults["TaxType"].ToString();

                    row["Count"] = GMod.ConvertToInt(jsonResults["Count"]);
                    row["Price"] = GMod.ConvertToDouble(jsonResults["Price"]);
                    row["CostPrice"] = GMod.ConvertToDouble(jsonResults["CostPrice"]);
                    row["SupplyPrice"] = GMod.ConvertToDouble(jsonResults["SupplyPrice"]);
                    row["StreetPrice"] = GMod.ConvertToDouble(jsonResults["StreetPrice"]);

                    row["ProdNameAd"] = jsonResults["ProdNameAd"].ToString();
                    row["Keyword1"] = jsonResults["Keyword1"].ToString();
                    row["Keyword2"] = jsonResults["Keyword2"].ToString();
                    row["Keyword3"] = jsonResults["Keyword3"].ToString();
                    row["Keyword4"] = jsonResults["Keyword4"].ToString();
                    row["Keyword5"] = jsonResults["Keyword5"].ToString();

                    row["DelivMethod"] = jsonResults["DelivMethod"].ToString();
                    row["DelivPrice"] = jsonResults["DelivPrice"].ToString();

                    row["Bonus"] = jsonResults["Bonus"].ToString();    //사은품

                    row["OptSelectType"] = jsonResults["OptSelectType"].ToString();

                    // Opts is indexed directly here. Index 0 is its only element, given the count
                    // check above.
                    JToken[] jsonOpt = jsonResults["Opts"].ToArray();

                    row["OptCode"] = jsonOpt[0]["code"].ToString();
                    row["OptType"] = jsonOpt[0]["type"].ToString();
                    row["OptName"] = jsonOpt[0]["opt1"].ToString() +
                                                jsonOpt[0]["opt2"].ToString() +
                                                jsonOpt[0]["opt3"].ToString();

                    row["OptTitle1"] = jsonOpt[0]["title1"].ToString();
                    row["Opt1"] = jsonOpt[0]["opt1"].ToString();
                    row["OptTitle2"] = jsonOpt[0]["title2"].ToString();
                    row["Opt2"] = jsonOpt[0]["opt2"].ToString();
                    row["OptTitle3"] = jsonOpt[0]["title3"].ToString();
                    row["Opt3"] = jsonOpt[0]["opt3"].ToString();
                    row["OptPrice"] = jsonOpt[0]["price"].ToString();

                    row["OptStock"] = jsonOpt[0]["stock"].ToString();
                    row["OptWeight"] = jsonOpt[0]["weight"].ToString();
                    row["Optsoldout"] = jsonOpt[0]["soldout"].ToString();

                    row["Optmanage_code"] = jsonOpt[0]["manage_code"];
                    row["Optbarcode_user"] = jsonOpt[0]["barcode_user"];

                    dTbl.Rows.Add(row);
                }
                else
                {
                    // The remaining case is an empty Opts array. It gives one row with product
                    // fields only and leaves every option column DBNull.
                    DataRow row = dTbl.NewRow();
                    row["MasterCode"] = jsonResults["MasterCode"].ToString();
                    row["Userid"] = jsonResults["Userid"].ToString();
                    row["ProdName"] = jsonResults["ProdName"].ToString();
                    row["ProdNameShort"] = jsonResults["ProdNameShort"].ToString();
                    row["Model"] = jsonResults["Model"].ToString();
                    row["Brand"] = jsonResults["Brand"].ToString();
                    row["Maker"] = jsonResults["Maker"].ToString();
                    row["MadeIn"] = jsonResults["MadeIn"].ToString();
                    row["MadeDate"] = jsonResults["MadeDate"].ToString();
                    row["ExprDate"] = jsonResults["ExprDate"].ToString();
                    row["TaxType"] = jsonResults["TaxType"].ToString();

                    row["Count"] = GMod.ConvertToInt(jsonResults["Count"]);
                    row["Price"] = GMod.ConvertToDouble(jsonResults["Price"]);
                    row["CostPrice"] = GMod.ConvertToDouble(jsonResults["CostPrice"]);
                    row["SupplyPrice"] = GMod.ConvertToDouble(jsonResults["SupplyPrice"]);
                    row["StreetPrice"] = GMod.ConvertToDouble(jsonResults["StreetPrice"]);

                    row["ProdNameAd"] = jsonResults["ProdNameAd"].ToString();
                    row["Keyword1"] = jsonResults["Keyword1"].ToString();
                    row["Keyword2"] = jsonResults["Keyword2"].ToString();
                    row["Keyword3"] = jsonResults["Keyword3"].ToString();
                    row["Keyword4"] = jsonResults["Keyword4"].ToString();
                    row["Keyword5"] = jsonResults["Keyword5"].ToString();

                    row["DelivMethod"] = jsonResults["DelivMethod"].ToString();
                    row["DelivPrice"] = jsonResults["DelivPrice"].ToString();

                    row["Bonus"] = jsonResults["Bonus"].ToString();    //사은품

                    row["OptSelectType"] = jsonResults["OptSelectType"].ToString();

                    dTbl.Rows.Add(row);
                }
                // On success, every branch returns a table with one row, except the _bOptYn
                // branch, which returns one row per option.
                return dTbl;
            }
            catch (Exception ex)
            {
                // Every failure ends here with null, whether a missing JSON property, a failed
                // type conversion or an HTTP error. The message is shown only on request.
                if (_bMsgYn)
                    MessageBox.Show(ex.Message);

                return null;
            }
        }

        #endregion

        #region 전체상품 조회

        /// <summary>
        /// 플레이오토 전체 상품(마스터코드, 상품명) 검색
        /// </summary>
        /// 
        /// <remarks>
        /// 전체 상품 목록을 얻을 수 있습니다.
        /// </remarks>
        /// 
        public DataTable PlayAutoProdSearchTotal()
        {
            try
            {
                DataTable dTbl = null;
                JObject jsonResults = new JObject();

                string Url = string.Empty;
                // The list helper expects a JSON array for this path; any other body shape makes
                // it return null.
                Url += "prods/info/lookupProd";

                JArray jsonArrayResults = new JArray();
                jsonArrayResults = GetPlayAutoMallJsonArray(Url);

                // Null covers network errors, error status codes and non-array bodies; the list
                // helper has already shown a message for each thrown error.
                if (jsonArrayResults == null)
                    return null;

                JToken[] jsonResultss = jsonArrayResults.ToArray();

                //데이터 출력 테이블 생성
                dTbl = GetPlayAutoProdTotalSerchEmptyTable().Copy();
                // Only MasterCode and ProdName are filled. Every other column of the schema,
                // including the prices and TaxType, stays DBNull, and ProdSyncCheckYn later reads
                // those cells as empty text.
                foreach (var jsonResult in jsonResultss)
                {
                    DataRow row = dTbl.NewRow();

                    row["MasterCode"] = jsonResult["MasterCode"].ToString();
                    row["ProdName"] = jsonResult["ProdName"].ToString();

                    dTbl.Rows.Add(row);
                }
                return dTbl;
            }
            catch (Exception ex)
            {
                // An element without MasterCode or ProdName makes ToString throw, so the whole
                // list is dropped and a message is shown.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        #endregion

        #region 오더 요약 조회

        /// <summary>
        /// 플레이오토 오더정보 검색
        /// </summary>  
        /// 
        /// <remarks>
        /// 오더정보를 검색하여 얻을 수 있습니다.
        /// </remarks>
        /// 
        /// <param name="_sDateType">날짜 검색 범주(주문일-wdate)</param>
        /// <param name="_sStartDate">시작일</param>
        /// <param name="_sEndDate">종료일</param>
        /// <param name="_sOrderNo">주문번호</param>
        /// <param name="_sOrderStatus">상품의 주문 상태</param>
        /// <param name="_sCount">연결 수(조회건수)</param>
        /// 
        public DataTable PlayAutoOrderSearchTotal(string _sDateType = "wdate", string _sStartDate = "", string _sEndDate = "", string[,] _sSiteInfo = null, string _sOrderNo = "", string _sOrderStatus = "", string _sCount = "100", bool _bMsgYn = false)
        {
            try
            {
                DataTable dTbl = null;
                JObject jsonResults = new JObject();

                // Builds the query string in a fixed order. dateType, startDate and endDate are
                // always present, even when empty, so by default startDate= appears with no value.
                string Url = string.Empty;
                Url += "orders/";
                Url += "?dateType=" + _sDateType;
                Url += "&startDate=" + _sStartDate;
                Url += "&endDate=" + _sEndDate;

                //쇼핑몰
                if (_sSiteInfo != null)
                {
                    // _sSiteInfo is a 2×N array: for each column i, the values in rows 0 and 1 are
                    // joined by a colon into malls[i]. For example, columns (S1, id1) and (S2,
                    // id2) give &malls[0]=S1:id1&malls[1]=S2:id2.
                    for (int i = 0; i < _sSiteInfo.GetLength(1); i++)
                    {
                        Url += string.Format("&malls[{0}]={1}:{2}", i, _sSiteInfo[0, i].ToString(), _sSiteInfo[1, i].ToString());
                    }
                }

                // OrderCode and states are added only when their arguments are non-empty.
                if (!_sOrderNo.Equals(string.Empty))              //주문번호
                    Url += "&OrderCode=" + _sOrderNo;

                if (!_sOrderStatus.Equals(string.Empty))              //주문상태
                    Url += "&states=" + _sOrderStatus;

                JArray jsonResults2 = new JArray();

                // Rows from all pages are appended to this one table.
                dTbl = GetPlayAutoOrderMainSerchEmptyTable().Copy();

                // Every page request asks for 10000 records, whatever _sCount says.
                int pageSize = 10000;       //한페이지당 가져우올 수 있는 개수 
                // The page count rounds up. If _sCount converts to 25000, then 25000/10000 = 2.5
                // becomes 3 pages, and the default 100 gives 0.01, which becomes 1 page. A count
                // of 0 gives 0 pages, so no request is sent and an empty table comes back.
                int pageCount = (int)Math.Ceiling(GMod.ConvertToInt(_sCount) / (double)pageSize);           //페이지수

                // The progress dialog is owned by the main window, and pageCount is its maximum.
                var pd = new ProgressDialog();
                pd.Show(Application.Current.MainWindow, "플레이오토 주문자료 조회중..", pageCount);

                // The loop runs at most pageCount times. A further request is made only when the
                // previous page came back full.
                for (int pageNum = 1; pageNum <= pageCount; pageNum++)
                {
                    // Pages are numbered from 1, and count and page are appended after the
                    // filters; page 2 adds &count=10000&page=2.
                    string sPageUrl = Url + "&count=" + pageSize.ToString() + "&page=" + pageNum.ToString();

                    jsonResults2 = GetPlayAutoMallJsonArray(sPageUrl);

                    // An empty or failed page ends the loop; rows from earlier pages are kept and
                    // returned.
                    if (jsonResults2 == null || jsonResults2.Count() == 0)
                        break;

                    // Saved before the array is cleared below, because the end-of-data check later
                    // in the loop body needs the page's original size.
                    int iRowcnt = jsonResults2.Count();

                    foreach (var jsonResult2 in jsonResults2)
                    {
                        DataRow row = dTbl.NewRow();

                        // Each element must carry every property read below. One missing property
                        // throws, and the whole call returns null without a message.
                        row["UniqueId"] = jsonResult2["UniqueId"].ToString();
                        row["Number"] = jsonResult2["Number"].ToString();
                        row["SiteCode"] = jsonResult2["SiteCode"].ToString();
                        row["SiteName"] = jsonResult2["SiteName"].ToString();
                        row["SiteId"] = jsonResult2["SiteId"].ToString();
                        row["UserId"] = jsonResult2["Userid"].ToString();

                        // A token holding a DateTime is written as year-month-day
                        // hours:minutes:seconds. A token holding plain text is written unchanged,
                        // because the format applies only to formattable values.
                        row["OrderDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResult2["OrderDate"]);
                        row["CashDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResult2["CashDate"]);
                        row["DelivDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResult2["DelivDate"]);
                        row["StateDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResult2["StateDate"]);
                        // A SendDate whose text equals the zero-date literal in the condition is
                        // replaced by an empty string, so the column holds empty text instead of
                        // that value.
                        row["SendDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResult2["SendDate"].ToString() == "0001-01-01 00:00:00" ? "" : jsonResult2["SendDate"]);
                        row["OrderState"] = jsonResult2["OrderState"].ToString();
                        row["OrderCode"] = jsonResult2["OrderCode"].ToString();
                        row["ProdCode"] = jsonResult2["ProdCode"].ToString();
                        row["ProdName"] = jsonResult2["ProdName"].ToString();

                        row["Option"] = jsonResult2["Option"].ToString();
                        // OptionPrice is converted from its text form; the other prices are
                        // converted from the token itself.
                        row["OptionPrice"] = GMod.ConvertToDouble(jsonResult2["OptionPrice"].ToString());

                        row["PlusOption"] = jsonResult2["PlusOption"].ToString();
                        row["PlusOptionPrice"] = GMod.ConvertToDouble(jsonResult2["PlusOptionPrice"]);

                        row["CostPrice"] = GMod.ConvertToDouble(jsonResult2["CostPrice"]);
                        row["SupplyPrice"] = GMod.ConvertToDouble(jsonResult2["SupplyPrice"]);
                        row["Price"] = GMod.ConvertToDouble(jsonResult2["Price"]);
                        // Count is stored as text, and the int column converts it on assignment.
                        row["Count"] = jsonResult2["Count"].ToString();

                        row["DelivMethod"] = jsonResult2["DelivMethod"].ToString();
                        row["DelivPrice"] = GMod.ConvertToDouble(jsonResult2["DelivPrice"]);

                        row["OrderId"] = jsonResult2["OrderId"].ToString();
                        row["OrderName"] = jsonResult2["OrderName"].ToString();
                        row["OrderTel"] = jsonResult2["OrderTel"].ToString();
                        row["OrderHTel"] = jsonResult2["OrderHtel"].ToString();
                        row["OrderEmail"] = jsonResult2["OrderEmail"].ToString();

                        row["RecipientName"] = jsonResult2["RecipientName"].ToString();
                        row["RecipientTel"] = jsonResult2["RecipientTel"].ToString();
                        row["RecipientHtel"] = jsonResult2["RecipientHtel"].ToString();
                        row["RecipientZip"] = jsonResult2["RecipientZip"].ToString();
                        row["RecipientAddress"] = jsonResult2["RecipientAddress"].ToString();

                        row["Msg"] = jsonResult2["Msg"].ToString();
                        row["Sender"] = jsonResult2["Sender"].ToString();
                        row["SenderNo"] = jsonResult2["SenderNo"].ToString();

                        row["MasterCode"] = jsonResult2["MasterCode"].ToString();
                        row["SellerCode"] = jsonResult2["SellerCode"].ToString();

                        row["NoticeMsg"] = jsonResult2["NoticeMsg"].ToString();

                        row["Note"] = jsonResult2["Note"].ToString();

                        dTbl.Rows.Add(row);
                    }

                    //조회 결과 해제
                    if (jsonResults2 != null)
                    {
                        // The page array is emptied and dropped, and a forced collection follows,
                        // so the parsed JSON of a finished page is released before the next
                        // request.
                        jsonResults2.Clear();
                        jsonResults2 = null;
                    }

                    //메모리 해지
                    System.GC.Collect();

                    //수량이 다 가져와 진경우 종료
                    if (iRowcnt < pageSize)
                        break;

                    // The progress bar advances only after a full page. The loop has already
                    // stopped above when a page came back with fewer than 10000 rows: 25000 orders
                    // give pages of 10000, 10000 and 5000, and the third page stops the loop
                    // before this line.
                    pd.Increase();
                }
                
                // Reached after the last page or after an early break from the loop.
                pd.Close();

                return dTbl;
            }
            catch (Exception)
            {
                // Exceptions raised while building rows, such as a missing property, return null
                // without a message.
                return null;
            }
        }

        #endregion

        #region 오더 상세 조회

        /// <summary>
        /// 플레이오토 오더 상세 정보
        /// </summary>  
        /// 
        /// <remarks>
        /// 오더정보 코드별로 정보를 검색얻을 수 있습니다.
        /// </remarks>
        /// 
        public DataTable PlayAutoOrderSearchDetail(Database _db, string _sOrderNo = "", bool _bMsgYn = false)
        {
            try
            {
                JObject jsonResults = new JObject();


                string Url = string.Empty;
                // The order number becomes the path segment, so order 123 requests orders/123.
                // With the default empty number, the request goes to orders/.
                Url = "orders/" + _sOrderNo;

                // This helper throws on HTTP errors; the catch below shows the message and returns
                // null.
                jsonResults = GetPlayAutoMallJson(Url);

                if (jsonResults == null)
                    return null;

                // The detail schema adds RecipientNameEng and the local product columns to the
                // summary schema.
                DataTable dTbl = GetPlayAutoOrderDetailSerchEmptyTable().Copy();

                DataRow row = dTbl.NewRow();

                // Each property is read by name. A missing one throws, and the user sees the
                // exception text.
                row["UniqueId"] = jsonResults["UniqueId"].ToString();
                row["Number"] = jsonResults["Number"].ToString();
                row["SiteCode"] = jsonResults["SiteCode"].ToString();
                row["SiteName"] = jsonResults["SiteName"].ToString();
                row["SiteId"] = jsonResults["SiteId"].ToString();
                row["UserId"] = jsonResults["Userid"].ToString();

                row["OrderDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResults["OrderDate"]);
                row["CashDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResults["CashDate"]);
                row["DelivDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResults["DelivDate"]);
                row["StateDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResults["StateDate"]);
                // Applies the same zero-date rule as the summary search.
                row["SendDate"] = String.Format("{0:yyyy-MM-dd HH:mm:ss}", jsonResults["SendDate"].ToString() == "0001-01-01 00:00:00" ? "" : jsonResults["SendDate"]);
                row["OrderState"] = jsonResults["OrderState"].ToString();
                row["OrderCode"] = jsonResults["OrderCode"].ToString();
                row["ProdCode"] = jsonResults["ProdCode"].ToString();
                row["ProdName"] = jsonResults["ProdName"].ToString();

                row["Option"] = jsonResults["Option"].ToString();
                row["OptionPrice"] = GMod.ConvertToDouble(jsonResults["OptionPrice"].ToString());

                row["PlusOption"] = jsonResults["PlusOption"].ToString();
                row["PlusOptionPrice"] = GMod.ConvertToDouble(jsonResults["PlusOptionPrice"]);

                row["CostPrice"] = GMod.ConvertToDouble(jsonResults["CostPrice"]);
                row["SupplyPrice"] = GMod.ConvertToDouble(jsonResults["SupplyPrice"]);
                row["Price"] = GMod.ConvertToDouble(jsonResults["Price"]);
                row["Count"] = jsonResults["Count"].ToString();

                row["DelivMethod"] = jsonResults["DelivMethod"].ToString();
                row["DelivPrice"] = GMod.ConvertToDouble(jsonResults["DelivPrice"]);

                row["OrderId"] = jsonResults["OrderId"].ToString();
                row["OrderName"] = jsonResults["OrderName"].ToString();
                row["OrderTel"] = jsonResults["OrderTel"].ToString();
                row["OrderHTel"] = jsonResults["OrderHtel"].ToString();
                row["OrderEmail"] = jsonResults["OrderEmail"].ToString();

                row["RecipientName"] = jsonResults["RecipientName"].ToString();
                // RecipientNameEng is read only here; the summary schema has no such column.
                row["RecipientNameEng"] = jsonResults["RecipientNameEng"].ToString();
                row["RecipientTel"] = jsonResults["RecipientTel"].ToString();
                row["RecipientHtel"] = jsonResults["RecipientHtel"].ToString();
                row["RecipientZip"] = jsonResults["RecipientZip"].ToString();
                row["RecipientAddress"] = jsonResults["RecipientAddress"].ToString();

                row["Msg"] = jsonResults["Msg"].ToString();
                row["Sender"] = jsonResults["Sender"].ToString();
                row["SenderNo"] = jsonResults["SenderNo"].ToString();

                row["MasterCode"] = jsonResults["MasterCode"].ToString();
                row["SellerCode"] = jsonResults["SellerCode"].ToString();

                row["NoticeMsg"] = jsonResults["NoticeMsg"].ToString();

                // The local product columns have no counterpart in the JSON, so they start empty
                // or zero.
                row["detail_pcode"] = string.Empty;
                row["detail_pname"] = string.Empty;
                row["detail_pnorm"] = string.Empty;
                // detail_tax_type, packqty and bowlpackqty are int columns, so 0 is stored instead
                // of DBNull.
                row["detail_tax_type"] = 0;
                row["packqty"] = 0;
                row["bowlpackqty"] = 0;

                // On success, the table always holds exactly one row.
                dTbl.Rows.Add(row);

                return dTbl;
            }
            catch (Exception ex)
            {
                // Shows the error text and returns null for any failure in the fetch or in
                // building the row.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        #endregion

        #region 오더 카운트

        /// <summary>
        /// 플레이오토 오더카운트
        /// </summary>  
        /// 
        /// <remarks>
        /// 오더정보를 검색하여 얻을 수 있습니다.
        /// </remarks>
        /// 
        /// <param name="_sDateType">날짜 검색 범주(주문일-wdate)</param>
        /// <param name="_sStartDate">시작일</param>
        /// <param name="_sEndDate">종료일</param>
        /// 
        public int PlayAutoOrderSearchCount(string _sDateType="wdate", string _sStartDate="", string _sEndDate="", string[,] _sSiteInfo=null, string _sOrderStatus="")
        {
            try
            {
                // Uses the same filter format as PlayAutoOrderSearchTotal, without the order
                // number, page size and page number.
                string Url = "orders/count?dateType=" + _sDateType;
                Url += "&startDate=" + _sStartDate;
                Url += "&endDate=" + _sEndDate;

                if (_sSiteInfo != null)
                {
                    for (int i = 0; i < _sSiteInfo.GetLength(1); i++)
                    {
                        // string.Format prints a null array element as empty text, so a missing
                        // site value gives, for example, &malls[0]=S1: rather than an exception.
                        Url += string.Format("&malls[{0}]={1}:{2}", i, _sSiteInfo[0, i], _sSiteInfo[1, i]);
                    }
                }

                if (!_sOrderStatus.Equals(string.Empty))              //주문상태
                    Url += "&states=" + _sOrderStatus;

                JObject jsonResults = new JObject();
                // The reply is read as a single object; HTTP errors from this helper land in the
                // catch below.
                jsonResults = GetPlayAutoMallJson(Url);

                // A null reply, a failed request and a zero count all return 0, so callers cannot
                // tell them apart from the return value alone.
                if (jsonResults == null)
                    return 0;
                else
                    return GMod.ConvertToInt(jsonResults["count"]?.ToString());
            }
            catch
            {
                return 0;
            }
        }

        #endregion

        // HTTP Basic Authentication용 인증 방식
        private string Base64Encoding()
        {
            // Builds an HTTP Basic credential: Client_id and Api_key joined by a colon, encoded as
            // ISO-8859-1 bytes and then as Base64, so id and key give the Base64 of id:key. It
            // reads PlayAutoOauthInfo, so it also needs a loaded key object.
            return Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(PlayAutoOauthInfo.Client_id + ":" + PlayAutoOauthInfo.Api_key));
        }
#endregion

#region 전역 함수

        #region 상품동기화 체크
        
        //상품 동기화(상품명)
        public bool ProdSyncCheckYn(Database _db,  string _sPlayAutoProdKey, string _sPname, string _sPcode, string _sVariantCode, string _sPlayAutoCode, out string _sMsg, bool _bMsgYn = true) 
        {
            // The out parameter is set first, so every return path leaves it defined. It gets text
            // only when the lookup fails and _bMsgYn is false.
            _sMsg = string.Empty;

            try
            {
                string strQry = string.Empty;

                DataTable dTbl = null;
                
                //기존 쿼리 제거
                strQry = "DELETE FROM playauto_prod ";
                // Clears earlier name-level mappings for this key and product name, meaning rows
                // whose option name is NULL or empty. Option-level rows written by
                // OptionProdSyncCheckYn for the same name are kept.
                strQry += " WHERE pt_kcode = '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += "   AND pt_pname = '" + GMod.CnvSQLData(_sPname, false) + "'";
                strQry += "   AND ifnull(pt_opname, '') = ''";

                // The delete runs before the empty-name check, so an empty name still removes rows
                // stored with an empty pt_pname and then returns false.
                _db.ExecuteNonQuerySilent(strQry);

                if (_sPname == "")
                    return false;

                // Downloads the whole product list on each call, so syncing several products
                // repeats the full download each time.
                dTbl = PlayAutoProdSearchTotal();

                //플레이오토 조회 실패 시
                if (dTbl == null)
                {
                    // With _bMsgYn true the user sees a dialog and _sMsg stays empty; otherwise
                    // the shorter text goes into _sMsg for the caller.
                    if (_bMsgYn)
                        MsgBox.ShowExclamation("플레이오토 서버에서 결과값을 받아오지 못했습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);
                    else
                        _sMsg = "플레이오토 서버에서 결과값을 받아오지 못했습니다.";

                    return false;
                }
                else if (dTbl.Rows.Count >= 1)
                {
                    //상품명으로 검색(완전일치)
                    DataRow[] dRows = dTbl.Select("[prodname] = '" + _sPname.Replace("'", "''") + "'");

                    // The Select above doubles single quotes, so a name such as Kid's parses as
                    // one literal. It compares case-insensitively, because DataTable.CaseSensitive
                    // defaults to false. When nothing matches, the method returns false with
                    // nothing inserted, although the old mapping has already been deleted.
                    if (dRows != null)
                    {
                        if (dRows.Count() == 0)
                            return false;
                    }
                    else
                    {
                        return false;
                    }

                    // One mapping row is inserted per match, so two list entries with the same
                    // name give two rows with different master codes.
                    foreach (DataRow row in dRows)
                    {
                        StringBuilder sbCmdTxt = new StringBuilder();
                        double dPrice = 0, dCostPrice = 0, dSupplyPrice = 0, dStrPrice = 0;

                        strQry = string.Format("INSERT INTO {0} (", "playauto_prod");
                        strQry += " pt_kcode, pcode, pt_pmcode, pt_pname, pt_opname,  pt_price, pt_costprice, pt_supprice, pt_strprice, pt_tax_yn, data_created, data_creator, data_updater";
                        strQry += ") VALUES (";
                        strQry += " '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                        strQry += ", '" + GMod.CnvSQLData(_sPcode, false) + "'";
                        // The master code and product name come from the downloaded list; pcode
                        // and the key come from the caller.
                        strQry += ", '" + GMod.CnvSQLData(row["mastercode"].ToString(), false) + "'";
                        strQry += ", '" + GMod.CnvSQLData(row["prodname"].ToString(), false) + "'";
                        strQry += ", ''";
                        // PlayAutoProdSearchTotal never fills these price columns. Their DBNull
                        // values print as empty text, TryParse fails and 0 is written; TaxType
                        // likewise gives an empty string.
                        strQry += ", " + (double.TryParse(row["price"].ToString(), out dPrice) ? dPrice : 0).ToString();
                        strQry += ", " + (double.TryParse(row["CostPrice"].ToString(), out dCostPrice) ? dCostPrice : 0).ToString();
                        strQry += ", " + (double.TryParse(row["SupplyPrice"].ToString(), out dSupplyPrice) ? dSupplyPrice : 0).ToString();
                        strQry += ", " + (double.TryParse(row["StreetPrice"].ToString(), out dStrPrice) ? dStrPrice : 0).ToString();
                        strQry += ", '" + GMod.CnvSQLData(row["TaxType"].ToString(), false) + "'";

                        strQry += ", NOW()";
                        // The logged-in user's code is written as both creator and updater, with
                        // NOW() as the creation time.
                        strQry += ", " + GVar.LoginUser.UserCode.ToString();
                        strQry += ", " + GVar.LoginUser.UserCode.ToString();
                        strQry += " )";

                        _db.ExecuteNonQuerySilent(strQry);
                    }
                }

                // Also returns true when the downloaded list was empty, because the Rows.Count
                // check then skips the insert loop. False comes only from an empty name, a failed
                // download, no match or an exception.
                return true;
            }
            catch
            {
                return false;
            }                       
        }

        //상품 동기화(옵션명)
        public bool OptionProdSyncCheckYn(Database _db, string _sPlayAutoProdKey, string _sMasterCode, string _sProdName, string _sOpname, string _sPCode,
                                            double _dPrice, double _dCostPrice, double _dSupplyPrice, string _sTaxType, out string _sMsg, bool _bMsgYn = true)
            
        {
            // Follows the same out-parameter contract. This method makes no remote call and writes
            // no message.
            _sMsg = string.Empty;

            try
            {
                string strQry = string.Empty;

                //기존 쿼리 제거
                strQry = "DELETE FROM playauto_prod ";
                // Targets the option-level row for this key, pcode, product name and option name.
                strQry += " WHERE pt_kcode = '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += "   AND pcode = '" + GMod.CnvSQLData(_sPCode, false) + "'";
                strQry += "   AND pt_pname = '" + GMod.CnvSQLData(_sProdName, false) + "'";
                strQry += "   AND pt_opname = '" + GMod.CnvSQLData(_sOpname, false) + "'";

                _db.ExecuteNonQuerySilent(strQry);

                // An empty option name deletes the rows with an empty pt_opname and returns false
                // without inserting.
                if (_sOpname == "")
                    return false;

                StringBuilder sbCmdTxt = new StringBuilder();
                
                // Caller-supplied values are stored as given; no remote lookup happens here.
                strQry = string.Format("INSERT INTO {0} (", "playauto_prod");
                strQry += " pt_kcode, pcode, pt_pmcode, pt_pname, pt_opname,  pt_price, pt_costprice, pt_supprice, pt_strprice, pt_tax_yn, data_created, data_creator, data_updater";
                strQry += ") VALUES (";
                strQry += " '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sPCode, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sMasterCode, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sProdName, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOpname, false) + "'";
                strQry += ", " + _dPrice;
                strQry += ", " + _dCostPrice;
                strQry += ", " + _dSupplyPrice;
                // pt_strprice is written as 0 for every option row.
                strQry += ", " + 0;
                strQry += ", '" + GMod.CnvSQLData(_sTaxType, false) + "'";

                strQry += ", NOW()";
                strQry += ", " + GVar.LoginUser.UserCode.ToString();
                strQry += ", " + GVar.LoginUser.UserCode.ToString();
                strQry += " )";

                _db.ExecuteNonQuerySilent(strQry);

                return true;
            }
            catch
            {
                return false;
            }
        }

        //오픈마켓 상품 동기화
        public bool OrdProdSyncCheckYn(Database _db, string _sPlayAutoProdKey, string _sMasterCode, string _sPname, string _sPcode, 
                                        double dPrice, double dCostPrice, double dSupplyPrice, out string _sMsg, bool _bMsgYn = true)
        {
            // Follows the same out-parameter contract; this method never sets a message.
            _sMsg = string.Empty;

            try
            {
                string strQry = string.Empty;

                //기존 쿼리 제거
                strQry = "DELETE FROM playauto_prod ";
                // Deletes by key and product name only, so it clears both name-level and
                // option-level rows for that name, unlike ProdSyncCheckYn, which keeps the option
                // rows.
                strQry += " WHERE pt_kcode = '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += "   AND pt_pname = '" + GMod.CnvSQLData(_sPname, false) + "'";

                _db.ExecuteNonQuerySilent(strQry);

                // An empty name still runs the delete and then returns false.
                if (_sPname == "")
                    return false;


                StringBuilder sbCmdTxt = new StringBuilder();

                strQry = string.Format("INSERT INTO {0} (", "playauto_prod");
                strQry += " pt_kcode, pcode, pt_pmcode, pt_pname, pt_opname,  pt_price, pt_costprice, pt_supprice, pt_strprice, pt_tax_yn, data_created, data_creator, data_updater";
                strQry += ") VALUES (";
                strQry += " '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sPcode, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sMasterCode, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sPname, false) + "'";
                // Stored as a name-level row: empty option name, street price 0 and empty tax
                // type.
                strQry += ", ''";
                strQry += ", " + dPrice;
                strQry += ", " + dCostPrice;
                strQry += ", " + dSupplyPrice;
                strQry += ", " + 0;
                strQry += ", ''";

                strQry += ", NOW()";
                strQry += ", " + GVar.LoginUser.UserCode.ToString();
                strQry += ", " + GVar.LoginUser.UserCode.ToString();
                strQry += " )";

                _db.ExecuteNonQuerySilent(strQry);

                return true;
            }
            catch
            {
                return false;
            }
        }
        
        //상품 수정시 옵션 동기화
        public bool ProdSyncCheckYn_Modify(Database _db, string _sPlayAutoProdKey, string _sPCode, string _sManage_Code, string _sMasterCode, out string _sMsg, bool _bMsgYn = true)
        {
            // Follows the same out-parameter contract; text goes into _sMsg only on a failed
            // lookup with _bMsgYn false.
            _sMsg = string.Empty;
            try
            {
                string sQry = string.Empty;
                DataTable dTbl = null;

                //기존 쿼리 제거
                sQry = "DELETE FROM playauto_prod2 ";
                // Targets playauto_prod2, keyed by master code. When a manage code is given, only
                // that option's row is cleared; otherwise every row for the master code is
                // cleared.
                sQry += " WHERE pt_kcode = '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                sQry += "   AND pt_pmcode = '" + GMod.CnvSQLData(_sMasterCode, false) + "'";

                if (_sManage_Code != "")
                    sQry += "   AND pt_pdcode = '" + GMod.CnvSQLData(_sManage_Code, false) + "'";

                // The delete runs before validation, so an empty master code still clears matching
                // rows before the method returns false.
                _db.ExecuteNonQuerySilent(sQry);

                if (_sMasterCode == "")
                    return false;

                // Called with _bOptYn false, so a non-null result holds one row: the option
                // matching the manage code, the product's only option, or the product fields
                // alone.
                dTbl = PlayAutoSyncProdSearch(_sMasterCode, _sManage_Code);

                //옵션 조회 실패 시
                if (dTbl == null)
                {
                    // The non-dialog message names the master code and the manage code, because a
                    // multi-option product with no matching manage code also yields null.
                    if(_bMsgYn)
                        MsgBox.ShowExclamation("플레이오토 서버에서 결과값을 받아오지 못했습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);
                    else
                        _sMsg = "플레이오토 서버에서 결과값을 받아오지 못했습니다. 상품정보의 [마스터코드] 또는 [옵션관리코드]를 맞게 입력했는지 확인하십시오.";

                    return false;
                }

                // Only a single-row result is written to playauto_prod2.
                if(dTbl.Rows.Count == 1)
                {
                    string sOpName = string.Empty;
                    double dPrice = 0, dOptPrice = 0;

                    // The option name joins opt1 to opt3 without separators. For a product with no
                    // options those cells are DBNull, and the name comes out empty.
                    sOpName = dTbl.Rows[0]["opt1"].ToString() + dTbl.Rows[0]["opt2"].ToString() + dTbl.Rows[0]["opt3"].ToString();

                    // The inserted row links the local pcode to the remote master code and manage
                    // code, along with the product and option names at the time of the sync.
                    sQry = string.Format("INSERT INTO {0} (", "playauto_prod2");
                    sQry += " pt_kcode, pcode, pt_pmcode, pt_pdcode, pt_pname, pt_opname,  pt_price, pt_optprice, data_created, data_creator, data_updater";
                    sQry += ") VALUES (";
                    sQry += " '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                    sQry += ", '" + GMod.CnvSQLData(_sPCode, false) + "'";
                    sQry += ", '" + GMod.CnvSQLData(dTbl.Rows[0]["mastercode"].ToString(), false) + "'";
                    // The stored manage code is the caller's argument, not the one in the
                    // response. For a single-option product the two can differ, because that
                    // search branch ignores the argument.
                    sQry += ", '" + GMod.CnvSQLData(_sManage_Code, false) + "'";
                    sQry += ", '" + GMod.CnvSQLData(dTbl.Rows[0]["prodname"].ToString(), false) + "'";
                    sQry += ", '" + GMod.CnvSQLData(sOpName, false) + "'";
                    sQry += ", " + (double.TryParse(dTbl.Rows[0]["price"].ToString(), out dPrice) ? dPrice : 0).ToString();
                    // Price and option price are parsed from the row, and 0 is written when a cell
                    // is DBNull or not numeric.
                    sQry += ", " + (double.TryParse(dTbl.Rows[0]["optprice"].ToString(), out dOptPrice) ? dOptPrice : 0).ToString();

                    sQry += ", NOW()";
                    sQry += ", " + GVar.LoginUser.UserCode.ToString();
                    sQry += ", " + GVar.LoginUser.UserCode.ToString();
                    sQry += " )";

                    _db.ExecuteNonQuerySilent(sQry);
                }
                // Returns true after a successful fetch, whether or not a row was inserted.
                return true;
            }
            catch
            {
                return false;
            }
        }


        //상품리스트 삭제(상품명)
        public bool ProdSyncDel(Database _db, string _sPlayAutoProdKey, string _sMasterCode, string _sProdName, string _sOpname, string _sPCode)
        {
            try
            {
                string strQry = string.Empty;

                //기존 쿼리 제거
                strQry = "DELETE FROM playauto_prod ";
                // Removes only rows that match all five values, including pcode and master code.
                strQry += " WHERE pt_kcode = '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += "   AND pcode = '" + GMod.CnvSQLData(_sPCode, false) + "'";
                strQry += "   AND pt_pmcode = '" + GMod.CnvSQLData(_sMasterCode, false) + "'";
                strQry += "   AND pt_pname = '" + GMod.CnvSQLData(_sProdName, false) + "'";
                strQry += "   AND pt_opname = '" + GMod.CnvSQLData(_sOpname, false) + "'";

                _db.ExecuteNonQuerySilent(strQry);

                // The delete has already run. The result reports only whether an option name was
                // given, not whether a row was removed.
                if (_sOpname == "")
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 오더 매핑 동기화

        //주문자 매핑 동기화
        public bool CustSyncCheckYn(Database _db, string _sCCode, string _sPlayAutoProdKey, string _sOrderName, string _sOrderTel, string _sOrderHTel, string _sOrderId, out string _sMsg, bool _bMsgYn=true)
        {
            // The out parameter is always left empty here, since no remote call is made.
            _sMsg = string.Empty;
            try
            {
                string strQry = string.Empty;

                //기존 쿼리 제거
                strQry = "DELETE FROM playauto_usermapping ";
                // Replaces an earlier mapping with the same key, customer code, orderer name and
                // phone; the mobile number and order id play no part in the match.
                strQry += " WHERE pt_kcode = '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += "   AND ccode = '" + GMod.CnvSQLData(_sCCode, false) + "'";
                strQry += "   AND ordername ='" + GMod.CnvSQLData(_sOrderName, false) + "'";
                strQry += "   AND ordertel ='" + GMod.CnvSQLData(_sOrderTel, false) + "'";

                _db.ExecuteNonQuerySilent(strQry);

                StringBuilder sbCmdTxt = new StringBuilder();

                // The recipient columns get the orderer's name and numbers, so the mapping stores
                // the orderer as the recipient too.
                strQry = string.Format("INSERT INTO {0} (", "playauto_usermapping");
                strQry += "ccode, pt_kcode, ordername, ordertel, orderhtel, recipientname, recipienttel, recipienthtel, orderid";
                strQry += ") VALUES (";
                strQry += "'" + GMod.CnvSQLData(_sCCode, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOrderName, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOrderTel, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOrderHTel, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOrderName, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOrderTel, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOrderHTel, false) + "'";
                strQry += ", '" + GMod.CnvSQLData(_sOrderId, false) + "'";
                strQry += ") ";

                _db.ExecuteNonQuerySilent(strQry);

                // Returns true even for an empty orderer name, unlike CustSyncDel.
                return true;
            }
            catch
            {
                return false;
            }
        }

        //주문자 매핑 삭제
        public bool CustSyncDel(Database _db, string _sPlayAutoProdKey, string _sCCode, string _sOrderName, string _sOrderTel, string _sOrderHTel)
        {
            try
            {
                string strQry = string.Empty;

                //기존 쿼리 제거
                strQry = "DELETE FROM playauto_usermapping ";
                // Matches on five values including the mobile number, which is stricter than the
                // delete in CustSyncCheckYn.
                strQry += " WHERE pt_kcode = '" + GMod.CnvSQLData(_sPlayAutoProdKey, false) + "'";
                strQry += "   AND ccode = '" + GMod.CnvSQLData(_sCCode, false) + "'";
                strQry += "   AND OrderName = '" + GMod.CnvSQLData(_sOrderName, false) + "'";
                strQry += "   AND OrderTel = '" + GMod.CnvSQLData(_sOrderTel, false) + "'";
                strQry += "   AND OrderHTel = '" + GMod.CnvSQLData(_sOrderHTel, false) + "'";

                _db.ExecuteNonQuerySilent(strQry);

                // Reports false for an empty name after the delete has already run.
                if (_sOrderName == "")
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 데이터 컬럼 구성

        //상품 조회 데이터 컬럼 생성
        public DataTable GetPlayAutoProdSearchEmptyTable()
        {
            // Schema filled by PlayAutoSyncProdSearch. DataRow lookups by name fall back to
            // case-insensitive matching, so that method's OptWeight reaches the Optweight column.
            DataTable dTbl = new DataTable
            {
                Columns =
                {
                    new DataColumn("MasterCode", typeof(string)),
                    new DataColumn("Userid", typeof(string)),
                    new DataColumn("ProdName", typeof(string)),
                    new DataColumn("ProdNameShort", typeof(string)),
                    new DataColumn("TaxType", typeof(string)),
                    new DataColumn("Model", typeof(string)),
                    new DataColumn("Brand", typeof(string)),
                    new DataColumn("Maker", typeof(string)),
                    new DataColumn("MadeIn", typeof(string)),
                    new DataColumn("MadeDate", typeof(string)),
                    new DataColumn("ExprDate", typeof(string)),
                    new DataColumn("Count", typeof(double)),
                    new DataColumn("Price", typeof(double)),
                    new DataColumn("CostPrice", typeof(double)),
                    new DataColumn("SupplyPrice", typeof(double)),
                    new DataColumn("StreetPrice", typeof(double)),
                    new DataColumn("DelivMethod", typeof(string)),
                    new DataColumn("DelivPrice", typeof(double)),
                    new DataColumn("OptSelectType", typeof(string)),
                    new DataColumn("OptCode", typeof(string)),
                    new DataColumn("OptName", typeof(string)),
                    new DataColumn("OptType", typeof(string)),
                    new DataColumn("OptTitle1", typeof(string)),
                    new DataColumn("Opt1", typeof(string)),
                    new DataColumn("OptTitle2", typeof(string)),
                    new DataColumn("Opt2", typeof(string)),
                    new DataColumn("OptTitle3", typeof(string)),
                    new DataColumn("Opt3", typeof(string)),
                    new DataColumn("OptPrice", typeof(double)),
                    new DataColumn("OptStock", typeof(int)),
                    new DataColumn("Optweight", typeof(double)),
                    new DataColumn("Optsoldout", typeof(int)),
                    new DataColumn("Optmanage_code", typeof(string)),
                    new DataColumn("Optbarcode_user", typeof(string)),
                    new DataColumn("ProdNameAd", typeof(string)),
                    new DataColumn("Keyword1", typeof(string)),
                    new DataColumn("Keyword2", typeof(string)),
                    new DataColumn("Keyword3", typeof(string)),
                    new DataColumn("Keyword4", typeof(string)),
                    new DataColumn("Keyword5", typeof(string)),
                    new DataColumn("Bonus", typeof(string))
                }
            };
            return dTbl;
        }

        //상품 조회 데이터 컬럼 생성
        public DataTable GetPlayAutoProdTotalSerchEmptyTable()
        {
            // Schema for PlayAutoProdSearchTotal. Only MasterCode and ProdName are written; the
            // other columns let readers such as ProdSyncCheckYn address prices and TaxType, which
            // then read as DBNull.
            DataTable dTbl = new DataTable
            {
                Columns =
                {
                    new DataColumn("MasterCode", typeof(string)),
                    new DataColumn("ProdName", typeof(string)),
                    new DataColumn("ProdNameShort", typeof(string)),
                    new DataColumn("Userid", typeof(string)),
                    new DataColumn("TaxType", typeof(string)),
                    new DataColumn("Model", typeof(string)),
                    new DataColumn("Brand", typeof(string)),
                    new DataColumn("Maker", typeof(string)),
                    new DataColumn("MadeIn", typeof(string)),
                    new DataColumn("Price", typeof(double)),
                    new DataColumn("CostPrice", typeof(double)),
                    new DataColumn("SupplyPrice", typeof(double)),
                    new DataColumn("StreetPrice", typeof(double)),
                    new DataColumn("OptSelectType", typeof(string)),
                    new DataColumn("OptCode", typeof(string)),
                    new DataColumn("OptType", typeof(string)),
                    new DataColumn("OptTitle1", typeof(string)),
                    new DataColumn("Opt1", typeof(string)),
                    new DataColumn("OptTitle2", typeof(string)),
                    new DataColumn("Opt2", typeof(string)),
                    new DataColumn("OptTitle3", typeof(string)),
                    new DataColumn("Opt3", typeof(string)),
                    new DataColumn("OptPrice", typeof(double)),
                    new DataColumn("Stock", typeof(int))
                }
            };
            return dTbl;
        }

        //Order 요약 조회 데이터 컬럼 생성
        public DataTable GetPlayAutoOrderMainSerchEmptyTable()
        {
            // Summary order schema. PlayAutoOrderSearchTotal leaves the sale, ord and trans
            // columns unfilled, so they stay DBNull in its result.
            DataTable dTbl = new DataTable
            {
                Columns =
                {
                    new DataColumn("UniqueId", typeof(string)),
                    new DataColumn("Number", typeof(string)),
                    new DataColumn("SiteCode", typeof(string)),
                    new DataColumn("SiteName", typeof(string)),
                    new DataColumn("SiteId", typeof(string)),
                    new DataColumn("UserId", typeof(string)),
                    new DataColumn("OrderDate", typeof(string)),
                    new DataColumn("CashDate", typeof(string)),
                    new DataColumn("DelivDate", typeof(string)),
                    new DataColumn("SendDate", typeof(string)),
                    new DataColumn("StateDate", typeof(string)),
                    new DataColumn("OrderState", typeof(string)),
                    new DataColumn("OrderCode", typeof(string)),
                    new DataColumn("ProdCode", typeof(string)),
                    new DataColumn("ProdName", typeof(string)),
                    new DataColumn("Option", typeof(string)),
                    new DataColumn("OptionPrice", typeof(double)),
                    new DataColumn("PlusOption", typeof(string)),
                    new DataColumn("PlusOptionPrice", typeof(double)),
                    new DataColumn("CostPrice", typeof(double)),
                    new DataColumn("SupplyPrice", typeof(double)),
                    new DataColumn("Price", typeof(double)),
                    new DataColumn("Count", typeof(int)),
                    new DataColumn("DelivMethod", typeof(string)),
                    new DataColumn("DelivPrice", typeof(double)),
                    new DataColumn("OrderId", typeof(string)),
                    new DataColumn("OrderName", typeof(string)),
                    new DataColumn("OrderTel", typeof(string)),
                    new DataColumn("OrderHtel", typeof(string)),
                    new DataColumn("OrderEmail", typeof(string)),
                    new DataColumn("RecipientName", typeof(string)),
                    new DataColumn("RecipientTel", typeof(string)),
                    new DataColumn("RecipientHtel", typeof(string)),
                    new DataColumn("RecipientZip", typeof(string)),
                    new DataColumn("RecipientAddress", typeof(string)),
                    new DataColumn("Msg", typeof(string)),
                    new DataColumn("Sender", typeof(string)),
                    new DataColumn("SenderNo", typeof(string)),
                    new DataColumn("MasterCode", typeof(string)),
                    new DataColumn("SellerCode", typeof(string)),
                    new DataColumn("NoticeMsg", typeof(string)),
                    new DataColumn("sale_midx", typeof(string)),
                    new DataColumn("sale_seq", typeof(string)),
                    new DataColumn("ord_midx", typeof(string)),
                    new DataColumn("ord_seq", typeof(string)),
                    new DataColumn("sale_trans", typeof(string)),
                    new DataColumn("order_trans", typeof(string)),
                    new DataColumn("note", typeof(string))
                }
            };
            return dTbl;
        }

        //Order 상세조회 데이터 컬럼 생성
        public DataTable GetPlayAutoOrderDetailSerchEmptyTable()
        {
            // Extends the summary schema with RecipientNameEng, the detail_ columns and the pack
            // quantity columns, which PlayAutoOrderSearchDetail sets to empty or zero.
            DataTable dTbl = new DataTable
            {
                Columns =
                {
                    new DataColumn("UniqueId", typeof(string)),
                    new DataColumn("Number", typeof(string)),
                    new DataColumn("SiteCode", typeof(string)),
                    new DataColumn("SiteName", typeof(string)),
                    new DataColumn("SiteId", typeof(string)),
                    new DataColumn("UserId", typeof(string)),
                    new DataColumn("OrderDate", typeof(string)),
                    new DataColumn("CashDate", typeof(string)),
                    new DataColumn("DelivDate", typeof(string)),
                    new DataColumn("SendDate", typeof(string)),
                    new DataColumn("StateDate", typeof(string)),
                    new DataColumn("OrderState", typeof(string)),
                    new DataColumn("OrderCode", typeof(string)),
                    new DataColumn("ProdCode", typeof(string)),
                    new DataColumn("ProdName", typeof(string)),
                    new DataColumn("Option", typeof(string)),
                    new DataColumn("OptionPrice", typeof(double)),
                    new DataColumn("PlusOption", typeof(string)),
                    new DataColumn("PlusOptionPrice", typeof(double)),
                    new DataColumn("CostPrice", typeof(double)),
                    new DataColumn("SupplyPrice", typeof(double)),
                    new DataColumn("Price", typeof(double)),
                    new DataColumn("Count", typeof(int)),
                    new DataColumn("DelivMethod", typeof(string)),
                    new DataColumn("DelivPrice", typeof(double)),
                    new DataColumn("OrderId", typeof(string)),
                    new DataColumn("OrderName", typeof(string)),
                    new DataColumn("OrderTel", typeof(string)),
                    new DataColumn("OrderHtel", typeof(string)),
                    new DataColumn("OrderEmail", typeof(string)),
                    new DataColumn("RecipientName", typeof(string)),
                    new DataColumn("RecipientNameEng", typeof(string)),
                    new DataColumn("RecipientTel", typeof(string)),
                    new DataColumn("RecipientHtel", typeof(string)),
                    new DataColumn("RecipientZip", typeof(string)),
                    new DataColumn("RecipientAddress", typeof(string)),
                    new DataColumn("Msg", typeof(string)),
                    new DataColumn("Sender", typeof(string)),
                    new DataColumn("SenderNo", typeof(string)),
                    new DataColumn("MasterCode", typeof(string)),
                    new DataColumn("SellerCode", typeof(string)),
                    new DataColumn("NoticeMsg", typeof(string)),
                    new DataColumn("sale_midx", typeof(string)),
                    new DataColumn("sale_seq", typeof(string)),
                    new DataColumn("ord_midx", typeof(string)),
                    new DataColumn("ord_seq", typeof(string)),
                    new DataColumn("sale_trans", typeof(string)),
                    new DataColumn("order_trans", typeof(string)),
                    new DataColumn("detail_pcode", typeof(string)),
                    new DataColumn("detail_pname", typeof(string)),
                    new DataColumn("detail_pnorm", typeof(string)),
                    new DataColumn("detail_tax_type", typeof(int)),
                    new DataColumn("packqty", typeof(int)),
                    new DataColumn("bowlpackqty", typeof(int))

                }
            };
            return dTbl;
        }

        //SL 에러테이블 생성
        public DataTable GetSLErrEmptyTable()
        {
            // A two-column error list holding an index and a message, both as strings.
            DataTable dTbl = new DataTable
            {
                Columns =
                {
                    new DataColumn("midx", typeof(string)),
                    new DataColumn("msg", typeof(string))
                }
            };
            return dTbl;
        }
        #endregion

        #region 구조체
        /// <summary>
        /// Key holder. In this class only Api_key is assigned, by PlayAutoAppInfo, and Client_id is
        /// read by Base64Encoding.
        /// </summary>
        public class PlayAutoInfo
        {
            public string Access_token { get; set; }
            public DateTime Expires_at { get; set; }
            public string Refresh_token { get; set; }
            public DateTime Refresh_token_expires_at { get; set; }
            public string Redirect { get; set; }
            public string Client_id { get; set; }
            public string Mall_id { get; set; }
            public string User_id { get; set; }
            public List<string> Scopes { get; set; }
            public DateTime Issued_at { get; set; }
            /// <summary>
            /// Sent as the X-API-KEY header on every request; a null value is sent as an empty
            /// header.
            /// </summary>
            public string Api_key { get; set; }
            public string Api_Type { get; set; }
        }
        #endregion
#endregion
    }
}
