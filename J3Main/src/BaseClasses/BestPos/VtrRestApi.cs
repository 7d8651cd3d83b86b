/*
 * Posts requests to a local HTTPS service on port 8085 and maps its JSON reply onto Api_Response.
 * Each sender encodes its body as UTF-8, sets ContentLength, writes the body, then reads the whole
 * reply and copies the data, message and result fields as strings, using "" where a field is
 * absent. The two fixed-endpoint senders set two-minute timeouts and throw InvalidDataException
 * when the reply's first non-blank character is not '{'. Send_RestApi takes any endpoint name and
 * parses only a 200 reply. Network and HTTP errors come back as exceptions from GetRequestStream
 * or GetResponse.
 */
using MjLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace J3Main.BaseClasses.BestPos
{
    public struct Api_Request
    {
        public string Url;
        public string Body;

        public Api_Request(string Url, string Body)
        {
            this.Url = Url;
            this.Body = Body;
        }
    }

    /// <summary>
    /// None of the senders here set Type, so it stays null.
    /// </summary>
    public struct Api_Response
    {
        public string Type;
        public string Data;
        public string Message;
        public string Result;

        public Api_Response(string Type, string Data, string Message, string Result)
        {
            this.Type = Type;
            this.Data = Data;
            this.Message = Message;
            this.Result = Result;
        }
    }

    public class VtrRestApi
    {
        public static Api_Response Send_TossFrontTotalToken(string jsonBody)
        {
            HttpWebRequest request = WebRequest.Create("https://localhost:8085/VTR_APP_GetTotalToken") as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "text/plain";
            // 120000 ms is two minutes, applied to getting the response and to each stream read or
            // write.
            request.Timeout = 120000;
            request.ReadWriteTimeout = 120000;

            // A null jsonBody is sent as an empty body with ContentLength 0; otherwise the
            // caller's text is posted unchanged and labelled text/plain.
            byte[] sentData = Encoding.UTF8.GetBytes(jsonBody ?? "");
            request.ContentLength = sentData.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(sentData, 0, sentData.Length);

            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            using (Stream responseStream = response.GetResponseStream())
            using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
            {
                string responseData = (streamReader.ReadToEnd() ?? "").TrimStart();
                // Leading whitespace was already trimmed, so ' {"result":"0"}' passes, while an
                // HTML page or a '[...]' array throws with the status code and Content-Type in the
                // message.
                if (responseData.Length == 0 || responseData[0] != '{')
                    throw new System.IO.InvalidDataException("토스프론트 통합결제 API가 JSON 대신 다른 응답을 반환했습니다. HTTP=" + ((int)response.StatusCode).ToString() + ", Content-Type=" + response.ContentType + ". VtrRestServer와 통합결제 모듈 버전 및 API 등록 상태를 확인해 주세요.");

                JObject json = JObject.Parse(responseData);

                // JToken.ToString returns a string value without quotes but a nested object as
                // indented JSON, so {"data":"abc"} gives Data "abc".
                return new Api_Response()
                {
                    Data = (json["data"] == null ? "" : json["data"].ToString()),
                    Message = (json["message"] == null ? "" : json["message"].ToString()),
                    Result = (json["result"] == null ? "" : json["result"].ToString()),
                };
            }
        }

        public static Api_Response Send_BestPayChoiceButton2(string title, string btn1, string btn2)
        {
            // Null arguments become "" so the body always carries all three keys, sent without
            // indentation, e.g. {"title":"T","btn1":"A","btn2":"B"}.
            JObject body = new JObject();
            body.Add("title", title ?? "");
            body.Add("btn1", btn1 ?? "");
            body.Add("btn2", btn2 ?? "");

            HttpWebRequest request = WebRequest.Create("https://localhost:8085/VTR_APP_GetChoiceButton2") as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Timeout = 120000;
            request.ReadWriteTimeout = 120000;

            byte[] sentData = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
            request.ContentLength = sentData.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(sentData, 0, sentData.Length);

            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            using (Stream responseStream = response.GetResponseStream())
            using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
            {
                // JSON이 아닌 응답(HTML/문자열/빈 본문)이 오면 JObject.Parse가 예외를 던지므로
                // HTTP 상태와 응답 형식을 포함해 명확한 예외로 바꾼다.
                string responseData = (streamReader.ReadToEnd() ?? "").TrimStart();
                if (responseData.Length == 0 || responseData[0] != '{')
                    throw new System.IO.InvalidDataException("베스트페이 결제수단 선택 API가 JSON 응답을 반환하지 않았습니다. HTTP=" + ((int)response.StatusCode).ToString() + ", Content-Type=" + response.ContentType + ". VtrRestServer 버전과 API 지원 여부를 확인해 주세요.");
                JObject json = JObject.Parse(responseData);

                // Message prefers the lowercase 'message' key and falls back to 'Message', so
                // {"result":"0","Message":"ok"} gives Result "0", Message "ok" and Data "".
                return new Api_Response()
                {
                    Result = (json["result"] == null ? "" : json["result"].ToString()),
                    Data = (json["data"] == null ? "" : json["data"].ToString()),
                    Message = (json["message"] != null ? json["message"].ToString() : (json["Message"] == null ? "" : json["Message"].ToString())),
                };
            }
        }

        public static Api_Response Send_RestApi(Api_Request Api_Request, string temp = "")
        {
            HttpWebRequest request = WebRequest.Create(string.Format("https://localhost:8085/{0}", Api_Request.Url)) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";

            // The body is encoded as UTF-8, like the other calls, so non-ASCII text (Korean, for
            // example) is sent intact. A null Body makes GetBytes throw before anything is
            // sent.
            byte[] sentData = Encoding.UTF8.GetBytes(Api_Request.Body);
            request.ContentLength = sentData.Length;

            using (Stream sendStream = request.GetRequestStream())
            {
                sendStream.Write(sentData, 0, sentData.Length);
            }

            string responseData = string.Empty;
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
            {
                // GetResponse throws for error statuses, so this check only skips success codes
                // other than 200, which leave responseData empty.
                if (response.StatusCode == HttpStatusCode.OK)
                    responseData = streamReader.ReadToEnd();

                Api_Response api_Response = new Api_Response();

                // With an empty body every field of the returned struct stays null rather than "".
                // A non-empty body that is not JSON makes JObject.Parse throw.
                if (!responseData.Equals(string.Empty))
                {
                    JObject json = JObject.Parse(responseData);

                    if (json["data"] != null)
                        api_Response.Data = json["data"].ToString();
                    else
                        api_Response.Data = "";

                    // Only the capitalised 'Message' key is read here; a reply with only a
                    // lowercase 'message' leaves Message "".
                    if (json["Message"] != null)
                        api_Response.Message = json["Message"].ToString();
                    else
                        api_Response.Message = "";

                    if (json["result"] != null)
                        api_Response.Result = json["result"].ToString();
                    else
                        api_Response.Result = "";
                }

                return api_Response;
            }
        }
    }
}
