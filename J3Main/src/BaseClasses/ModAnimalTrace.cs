/*
 * Reads an office's traceability API credentials from the database, turns selected data rows into
 * JSON upload payloads and POSTs each one to a remote REST endpoint. A single shared instance
 * holds the credentials in LoginInfo, so CheckAnimalTraceApiInfo must succeed before
 * InsertAniMalTrace is called. InsertAniMalTrace hands the rows to GetInputDataTabletoClass, which
 * builds one Root per row. Each Root then goes out in its own HTTP request.
 */
using MjLib.DB;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Data;
using System.Net;
using System.IO;
using System.Text;
using System.Windows;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Singleton: the private constructor and the Lazy field below make GetInstance the only way to
    /// obtain an instance.
    /// </summary>
    public class ModAnimalTrace
    {
        private string _Url;
        private string _UserId;
        private string _ApiKey = String.Empty;
        private string _CallType = string.Empty;
        private string _ProdType = string.Empty;
        private string _Method = string.Empty;
        private string _Head = string.Empty;
        private string _TypeCode = String.Empty;
        private string _inType = String.Empty;

        /// <summary>
        /// Stays null until CheckAnimalTraceApiInfo finds a matching office row, and is replaced by
        /// a new object on each later success.
        /// </summary>
        public AnimalLoginInfo LoginInfo { get; private set; }
        
        private ModAnimalTrace()
        { }

        /// <summary>
        /// Lazy in its default thread-safe mode runs the factory once, on the first read of
        /// GetInstance.
        /// </summary>
        private static readonly Lazy<ModAnimalTrace> instance =
            new Lazy<ModAnimalTrace>(() => new ModAnimalTrace());

        public static ModAnimalTrace GetInstance => instance.Value;

        /// <summary>
        /// Despite the Set prefix, each of these is a plain get/set pair over the matching field.
        /// </summary>
        public string SetUrl { get => _Url; set => _Url = value; }
        public string SetUserId { get => _UserId; set => _UserId = value; }
        public string SetApiKey { get => _ApiKey; set => _ApiKey = value; }
        public string SetCallType { get => _CallType; set => _CallType = value; }
        public string SetProcType { get => _ProdType; set => _ProdType = value; }
        public string SetTypeCode { get => _TypeCode; set => _TypeCode = value; }


        /// <summary>
        /// Returns false without touching LoginInfo when the query yields null or no rows.
        /// Otherwise only the first row is used.
        /// </summary>
        public bool CheckAnimalTraceApiInfo()
        {
            // The logged-in user's office code is placed directly into the SQL text, and the
            // aliases match the column names read below.
            string query = String.Format($@"SELECT animal_sale_category AS ocode, animal_trace_id AS userId, animal_trace_pw AS apiKey FROM offices AS o WHERE o.code = {GVar.LoginUser.OfficeCode}");

            DataTable result = GVar.Db.GetDataTable(query, true, false);
            if (result == null)
            {
                return false;
            }

            if (result.Rows.Count < 1)
            {
                return false;
            }

            LoginInfo = new AnimalLoginInfo();
            // A NULL column comes back as DBNull, whose ToString gives an empty string, so these
            // fields are never null after a successful read.
            LoginInfo.ocode = result.Rows[0]["ocode"].ToString();
            LoginInfo.userId = result.Rows[0]["userId"].ToString();
            LoginInfo.apiKey = result.Rows[0]["apiKey"].ToString();

            return true;
        }
        public void UpLoadMarketIn()
        {
            var uploadData = String.Empty;
        }

        /// <summary>
        /// Sends one request per row produced by GetInputDataTabletoClass and returns true once the
        /// loop ends. A non-success HTTP status makes GetResponse throw a WebException, which is
        /// not caught here.
        /// </summary>
        public bool InsertAniMalTrace(List<DataRow> _dRows, BizMode _bizMode)
        {
            var products = GetInputDataTabletoClass(_dRows, _bizMode);
            
            foreach (var product in products)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://api.mtrace.go.kr/rest/pig/marketIn/uploadMarketIn");
                request.Method = "POST";
                request.ContentType = "application/json";
                var requestData = JsonConvert.SerializeObject(product);
                var bytes = Encoding.UTF8.GetBytes(requestData);
                // The length is a byte count, not a character count: a Korean label such as "이력"
                // is 2 characters but 6 UTF-8 bytes.
                request.ContentLength = bytes.Length;

                // Disposing the request stream ends the body before GetResponse is called.
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }

                var value = String.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    //응답 스트림 받기
                    using (StreamReader checkout = new StreamReader(response.GetResponseStream()))
                    {
                        MessageBox.Show(response.StatusCode.ToString() + " 이다");
                        // The response body is read only for a 200 OK status.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            string resultValue = checkout.ReadToEnd();
                        }
                        continue;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Only BizMode.BUY (market-in, the upload this builds) produces entries; any other mode returns an empty list.
        /// </summary>
        private List<Root> GetInputDataTabletoClass(List<DataRow> _dRows, BizMode _bizMode)
        {
            var roots = new List<Root>();
            // Declared dynamic so that it can hold a Carcass and later be replaced by a Butchery.
            dynamic carCassAndButchery = null;

            if (_bizMode == BizMode.BUY)
                foreach (var _temp in _dRows)
                {
                    Root root = new Root();
                    root.item = new List<object>();
                    root.userId = LoginInfo.userId;
                    root.apiKey = LoginInfo.apiKey;
                    // A pigTypeNm of "0" gives "T" (carcass). Any other value gives "P", which
                    // decides every T/P branch below.
                    root.typeCode = _temp["pigTypeNm"].ToString() == "0" ? "T" : "P";

                    carCassAndButchery = new Carcass();

                    
                    carCassAndButchery.T1 = new Dictionary<string, string>();
                    carCassAndButchery.T2 = new List<Dictionary<string, string>>();
                    // The header dictionary gets inType "T1" or "P1", and the detail entry further
                    // down gets "T2" or "P2".
                    carCassAndButchery.T1.Add("inType", root.typeCode == "T" ? "T1" : "P1");
                    carCassAndButchery.T1.Add("inYmd", DateTime.Now.ToString("yyyyMMdd"));
                    carCassAndButchery.T1.Add("inputTypeNm", _temp["putTypeNm"].ToString() == "0" ? "이력" : "묶음");
                    carCassAndButchery.T1.Add("lotNo", _temp["lotNo"].Equals(String.Empty) ? String.Empty : _temp["lotno"].ToString());
                    carCassAndButchery.T1.Add("pigNo", _temp["pigNo"].ToString());
                    // Hyphens are stripped, so "123-45-67890" is sent as "1234567890".
                    carCassAndButchery.T1.Add("inCorpNo", _temp["corpNo"].ToString().Replace("-", ""));
                    carCassAndButchery.T1.Add("inCorpNm", _temp["corpNm"].ToString());
                    // "0" selects the first label and "1" the second. Every other value, including
                    // empty, selects the third.
                    carCassAndButchery.T1.Add("inputPlaceNm", _temp["placeNm"].ToString() == "0" ? "도축장" : _temp["placeNm"].ToString() == "1" ? "가공장" : "판매장");
                    carCassAndButchery.T1.Add("pigTypeNm", _temp["pigTypeNm"].ToString() == "0" ? "지육" : "정육");
                    carCassAndButchery.T1.Add("inTypeNm", _temp["typeNm"].ToString() == "0" ? "자체매입분" : "외부매입분");
                    // Keys with no source column are still sent, as empty strings.
                    carCassAndButchery.T1.Add("totWeight", "");
                    carCassAndButchery.T1.Add("gradeCd", "");
                    carCassAndButchery.T1.Add("inCorpOwnerNm", "");
                    carCassAndButchery.T1.Add("inCorpAddr", "");
                    carCassAndButchery.T1.Add("inCorpTel", "");

                    var temp = new Dictionary<string, string>();

                    temp.Add("inType", root.typeCode == "T" ? "T2" : "P2");
                    temp.Add("inYmd", DateTime.Now.ToString("yyyyMMdd"));
                    temp.Add("inputTypeNm", _temp["putTypeNm"].ToString() == "0" ? "이력" : "묶음");
                    temp.Add("lotNo", _temp["lotNo"].Equals(String.Empty) ? String.Empty : _temp["lotno"].ToString());
                    temp.Add("pigNo", _temp["pigNo"].ToString());
                    // The butCheryNo column fills butCheryNo for carcass rows and partCd for "P"
                    // rows. The other key stays empty.
                    temp.Add("butCheryNo", root.typeCode == "T" ? _temp["butCheryNo"].ToString() : "");
                    temp.Add("partCd", root.typeCode == "P" ? _temp["butCheryNo"].ToString() : "");
                    temp.Add("inWeight", _temp["weight"].ToString());
                    temp.Add("partNm", "");
                    temp.Add("gradeCd", "");
                    // The list built earlier is replaced here, so T2 always holds exactly this one
                    // detail entry.
                    carCassAndButchery.T2 = new List<Dictionary<string, string>>();
                    carCassAndButchery.T2.Add(temp);
                    // For "P" rows the same dictionaries move into a Butchery, so the serialized
                    // property names become P1/P2 instead of T1/T2.
                    if (root.typeCode == "P") carCassAndButchery = new Butchery { P1 = carCassAndButchery.T1, P2 = carCassAndButchery.T2 };
                    root.item.Add(carCassAndButchery);
                    roots.Add(root);
                }

            // Empty when the mode is not BUY or when no rows were passed.
            return roots;
        }

        public class AnimalLoginInfo
        {
            public string ocode { get; set; }
            public string userId { get; set; }
            public string apiKey { get; set; }
        }

        /// <summary>
        /// Newtonsoft serializes public fields by default, so these field names become the JSON
        /// keys of each uploaded request.
        /// </summary>
        public class Root
        {
            public string userId;
            public string apiKey;
            public string typeCode;
            public List<object> item;
        }

        /// <summary>
        /// T1 holds the single header record and T2 the list of detail records.
        /// </summary>
        public class Carcass //doga
        {
            public Dictionary<string, string> T1;
            public List<Dictionary<string, string>> T2;
        }

        /// <summary>
        /// Same shape as Carcass, but under the P1/P2 names used for "P" rows.
        /// </summary>
        public class Butchery //jungyook
        {
            public Dictionary<string, string> P1;
            public List<Dictionary<string, string>> P2;
        }
    }
}
