/*
 * Turns one sale record into an order and posts it as JSON to a fixed order endpoint. The database
 * overload of SendAddOrder runs an aggregate query over the sale header, its detail lines and its
 * customer. It maps the single resulting row into the field overload, which fills an AddOrderReq
 * and hands it to the generic Post. Post serializes the request, sends it over HTTPS and
 * deserializes any response body into the requested type. One shared instance is created lazily
 * through Instance, and each construction sets the process-wide TLS protocols.
 */
using MjLib.DB;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;

namespace CallaVel.BaseClasses
{
    /// <summary>
    /// A singleton client that forwards sales orders as JSON POSTs.
    /// </summary>
    public class ModZalletra563Api
    {
        /// <summary>
        /// Request body. Newtonsoft writes these property names as the JSON keys.
        /// </summary>
        class AddOrderReq
        {
            public string Dealnum { get; set; } = string.Empty;
            public int UID { get; set; }
            public string Title { get; set; } = string.Empty;
            public int Amount { get; set; }
            public int Price { get; set; }
            public string Description { get; set; } = string.Empty;
        }
        /// <summary>
        /// Lazy builds the instance on the first read of Instance and is thread-safe by default.
        /// The constructor is public, so separate instances can still be made, and each one sets
        /// the security protocol again.
        /// </summary>
        private static readonly Lazy<ModZalletra563Api> instance = new Lazy<ModZalletra563Api>(() => new ModZalletra563Api());
        private JsonSerializerSettings jsonSerializerSetting;

        private const string SCHEMA = "https";
        private const int PORT = 443;
        private const string ADD_ORDER_URL = "https://orders.example/Order/AddOrder";

        public static ModZalletra563Api Instance
        {
            get
            {
                return instance.Value;
            }
        }


        public ModZalletra563Api()
        {
            try
            {
                // Tls13 is not defined in .NET Framework 4.0, so the assignment may throw. The
                // empty catch keeps construction going.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            }
            catch { }

            // These settings are used only when deserializing responses, where unknown JSON
            // members are skipped instead of raising an error. The request is serialized without
            // them.
            this.jsonSerializerSetting = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
        }

        /// <summary>
        /// Forces https on port 443 whatever the URL says. Returns default(T) on an empty body or
        /// on non-protocol network errors.
        /// </summary>
        private T Post<T, H>(string _url, H _data)
        {
            T returnValue = default(T);
            string url = new UriBuilder(_url)
            {
                Scheme = ModZalletra563Api.SCHEMA,
                Port = ModZalletra563Api.PORT
            }.Uri.ToString();
            string method = "POST";
            string bodyData = JsonConvert.SerializeObject(_data);
            try
            {

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = method;

                byte[] msg = Encoding.UTF8.GetBytes(bodyData);
                httpWebRequest.ContentType = "application/json;charset=UTF-8";
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                    requestStream.Write(msg, 0, msg.Length);

                using (var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // Any success status other than 200 leaves returnValue at default, and the
                    // body is not read.
                    if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (var receiveStream = httpWebResponse.GetResponseStream())
                        {
                            var responseEncoding = Encoding.GetEncoding("utf-8");
                            using (var readStream = new StreamReader(receiveStream, responseEncoding))
                            {
                                string responseText = readStream.ReadToEnd();
                                if (!string.IsNullOrEmpty(responseText))
                                {
                                    returnValue = JsonConvert.DeserializeObject<T>(responseText, this.jsonSerializerSetting);
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // For HTTP error statuses, the error body is still deserialized and returned as if
                // it were a result.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    // A ProtocolError status means a response exists. A body that is not valid
                    // JSON is swallowed, which leaves returnValue at default.
                    using (var receiveStream = e.Response.GetResponseStream())
                    {
                        using (var readStream = new StreamReader(receiveStream))
                        {
                            string responseText = readStream.ReadToEnd();
                            if (!string.IsNullOrEmpty(responseText))
                            {
                                try
                                {
                                    returnValue = JsonConvert.DeserializeObject<T>(responseText, this.jsonSerializerSetting);
                                }
                                catch (JsonException) { }
                            }
                        }
                    }
                }
            }
            // Other WebException statuses, such as timeouts or name resolution failures, end here
            // with default. Any other exception propagates to the caller, including a JSON error
            // on a 200 body.
            return returnValue;
        }

        public void SendAddOrder(string _dealnum, int _uid, string _title, int _amount, int _price, string _description)
        {
            AddOrderReq data = new AddOrderReq
            {
                Dealnum = _dealnum,
                UID = _uid,
                Title = _title,
                Amount = _amount,
                Price = _price,
                Description = _description
            };

            // The result is discarded, so a failed post is not reported to the caller.
            Post<object, AddOrderReq>(ADD_ORDER_URL, data);
        }

        /// <summary>
        /// Sends one sale header as an order. Returns false when there is no single matching row or
        /// no detail lines.
        /// </summary>
        public bool SendAddOrder(Database _db, int _midx)
        {
            // Sums quantity and amount over every detail line of the header and counts the lines.
            // For example, two lines with qty 3 and 2 give qty 5 and cnt 2.
            string select = "SELECT m.midx, m.dealnum, c.comp_name, m.remarks, SUM(d.qty) AS qty, SUM(d.tot_amt) AS tot_amt, COUNT(d.seq) AS cnt";
            string from = " FROM sale_m m";
            string inner = " INNER JOIN sale_d d ON m.midx = d.midx";
            string inner2 = " INNER JOIN customers c ON m.ccode = c.code";
            // _midx is an int, so only digits and a sign can be formatted into the query.
            string where = string.Format(" WHERE m.midx = {0}", _midx);
            // 셀프계산대 고정
            // 일반손님 고정
            string where2 = " AND c.comp_name NOT IN ('셀프계산대', '일반고객')";
            // 지로증명서 제외
            string where3 = " AND (" +
                            "SELECT d2.scode" +
                            " FROM sale_d d2" +
                            " WHERE d2.midx = m.midx" +
                            " ORDER BY d2.seq" +
                            " LIMIT 1" +
                            ") = 1";
            // The subquery keeps only sales whose first detail line by seq has scode 1. Grouping
            // by the header columns collapses the joined detail rows into one row per header.
            string group = " GROUP BY m.midx, m.dealnum, c.comp_name, m.remarks";

            string query = select +
                           from +
                           inner +
                           inner2 +
                           where +
                           where2 +
                           where3 +
                           group;

            DataTable dt = _db.GetDataTable(query, true, false);
            // Because the joins are inner joins, a header with no detail lines or no matching
            // customer yields no rows. An excluded customer name or a failed first-line check does
            // the same, so each of these cases returns false.
            if (dt == null || dt.Rows.Count != 1) { return false; }

            DataRow row = dt.Rows[0];
            // Guards against a row whose aggregate still reports zero detail lines.
            if (GMod.ConvertToInt(row["cnt"]) == 0) { return false; }

            string dealnum = row["dealnum"].ToString();
            // The uid is taken from characters 7 to 10 of dealnum. A dealnum shorter than 10
            // characters throws an ArgumentOutOfRangeException.
            int uid = GMod.ConvertToInt(row["dealnum"].ToString().Substring(6, 4));
            string title = row["comp_name"].ToString();
            int amount = GMod.ConvertToInt(row["qty"]);
            int price = GMod.ConvertToInt(row["tot_amt"]);
            string desc = row["remarks"].ToString();

            // The post runs synchronously on the calling thread. true only means a request was
            // built and sent, not that the server accepted it.
            SendAddOrder(dealnum, uid, title, amount, price, desc);
            return true;
        }
    }
}
