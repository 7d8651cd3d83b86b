/*
 * Pushes a product's stock quantity to a remote HTTP endpoint as JSON, authenticated by a
 * short-lived token. UpdateShopJego builds the token through CreateToken, which stamps an expiry
 * three minutes ahead and signs it with HMAC-SHA256 keyed by a secret from application settings.
 * It then posts the request and reads the success flag from the JSON reply.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace CallaVel.BaseClasses
{
    public static class ModBoxPack
    {
        static string m_sUrl;
        static string m_sSecret_Key;

        /// <summary>
        /// Runs once on first use of the class, so a later change to the secret setting is not
        /// picked up.
        /// </summary>
        static ModBoxPack()
        {
            m_sUrl = "http://203.0.113.10/image/boxpack01_j3/boxshopmall/boxpack_api.php";

            m_sSecret_Key = Properties.Settings.Default.SsoSecret;
        }

        /// <summary>
        /// Blocks the calling thread on .Result for both the post and the body read. Returns false
        /// on any exception, on a reply with no success key, or when the body deserialises to null.
        /// The HTTP status is not checked, so only the body decides the result.
        /// </summary>
        public static bool UpdateShopJego(string _sPcode, double _dQty)
        {

            try
            {
                string sToken = CreateToken();

                var reqObj = new {
                    pcode = _sPcode,
                    qty = _dQty,
                    token = sToken
                };

                string sJson = JsonConvert.SerializeObject(reqObj);

                using (var client = new HttpClient())
                {
                    var content = new StringContent(sJson, Encoding.UTF8, "application/json");
                    var response = client.PostAsync(m_sUrl, content).Result;
                    var result = response.Content.ReadAsStringAsync().Result;

                    var respObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(result);

                    // Convert.ToBoolean accepts a JSON boolean or the strings true and false. Any
                    // other value throws, is caught below, and gives false.
                    if (respObj != null && respObj.ContainsKey("success"))
                        return Convert.ToBoolean(respObj["success"]);

                    return false; // 실패 or 응답 없음
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("오류: " + ex.Message);
                return false;
            }
        }

        private static string CreateToken()
        {
            // The expiry is in Unix seconds for the current UTC time plus three minutes.
            long serverExpiry = ToUnixTimeSeconds(DateTime.UtcNow.AddMinutes(3));
            string sExp = serverExpiry.ToString();
            string h = CreateHmac(sExp);
            // The token is the expiry and the Base64 HMAC joined by '|', then URL-encoded. So '|'
            // and Base64's '+', '/' and '=' arrive percent-encoded inside the JSON token field.
            return HttpUtility.UrlEncode(sExp + "|" + h);
        }

        private static long ToUnixTimeSeconds(DateTime utc)
        {
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Convert.ToInt64 rounds the fractional seconds to the nearest whole second rather
            // than truncating.
            return Convert.ToInt64((utc - dt).TotalSeconds);
        }

        private static string CreateHmac(string data)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(m_sSecret_Key);
            byte[] dataBytes = Encoding.UTF8.GetBytes(data);

            using (var hmac = new HMACSHA256(keyBytes))
            {
                byte[] hash = hmac.ComputeHash(dataBytes);
                // The 32-byte HMAC-SHA256 digest becomes a 44-character Base64 string.
                return Convert.ToBase64String(hash);
            }
        }
    }
}
