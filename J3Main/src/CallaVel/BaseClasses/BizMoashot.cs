/*
 * Exposes a native fax-sending library through P/Invoke and sends one form-encoded POST to a
 * remote talk-message endpoint. The native functions come in 32-bit and 64-bit pairs that bind the
 * same exports. BizmoaKakao does not use them: it builds its own request, writes a fixed body,
 * turns the HTTP outcome into a bool, and shows a message box when the server returns an error
 * response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace CallaVel.BaseClasses
{
    /// <summary>
    /// Each pair of imports has identical signatures and differs only in the DLL it loads. A
    /// process can load only a DLL of its own bitness, so the caller must use the pair that matches
    /// it, or the call fails to load the library when it is first made.
    /// </summary>
    internal class BizMoashot
    {
        #region [ API 영역 ]
        // 32 bit
        [DllImport("BizMoashot.dll", EntryPoint = "MoashotSendFAX", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int MoashotSendFAX(string sUserID, string sPwd, string sFrom, string sTo, string sContents, string sTitle, string sIndexCode, string sTime);

        /// <summary>
        /// CharSet.Ansi marshals every string argument through the system ANSI code page, so
        /// characters outside that code page do not reach the native side unchanged. nType and the
        /// returned int are passed through without any interpretation here.
        /// </summary>
        [DllImport("BizMoashot.dll", EntryPoint = "GetResult", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetResult(string sUserID, string sPwd, int nType, string sFrom, string sTo);

        // 64 bit
        [DllImport("BizMoashot_64.dll", EntryPoint = "MoashotSendFAX", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int MoashotSendFAX_64(string sUserID, string sPwd, string sFrom, string sTo, string sContents, string sTitle, string sIndexCode, string sTime);

        /// <summary>
        /// Distinct managed names let both bitness variants of the same export sit in one class.
        /// </summary>
        [DllImport("BizMoashot_64.dll", EntryPoint = "GetResult", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetResult_64(string sUserID, string sPwd, int nType, string sFrom, string sTo);

        #endregion

        #region [ REST API < 카카오톡 > 부분]
        /// <summary>
        /// Returns true only after a 200 response whose body has been read. A non-200 response or a
        /// WebException gives false. Exceptions of any other type are not caught and reach the
        /// caller.
        /// </summary>
        public bool BizmoaKakao(string _sSubId, string _sTitle)
        {
            string url = "https://biz.moashot.com/ext/api/sendTalk.asp";

            var dictionary = new List<KeyValuePair<string, string>>();
            dictionary.Add(new KeyValuePair<string, string>("grant_type", "client_credentials"));
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            webRequest.Accept = "application/json;charset=UTF-8";
            // The Basic credential is the Base64 of the UTF-8 bytes of the id and password joined
            // by a colon, as the scheme requires.
            webRequest.Headers.Add("Authorization", string.Format("Basic {0}", Convert.ToBase64String(Encoding.UTF8.GetBytes("수퍼톡아이디" + ":" + "비밀번호"))));

            var builder = new StringBuilder();
            builder.Append("grant_type=client_credentials");

            // ContentLength is the byte count of the UTF-8 body, not its character count, and it
            // must be set before GetRequestStream is called.
            byte[] msg = Encoding.UTF8.GetBytes(builder.ToString());
            webRequest.ContentLength = msg.Length;
            string responseText = string.Empty;
            try
            {
                // The using closes the request stream before GetResponse runs, so the whole body
                // is sent before the response is awaited.
                using (Stream requestStream = webRequest.GetRequestStream())
                    requestStream.Write(msg, 0, msg.Length);
                using (HttpWebResponse responses = (HttpWebResponse)webRequest.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(responses.GetResponseStream()))
                    {
                        if (responses.StatusCode == HttpStatusCode.OK)
                        {
                            responseText = reader.ReadToEnd();
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch (WebException we)
            {
                // we.Response is null for connection or timeout failures. In that case this block
                // returns false without showing a message.
                if (we.Response == null)
                {
                    return false;
                }
                // Disposing the error response here releases its connection.
                using (var resp = we.Response)
                {
                    var response = (HttpWebResponse)resp;
                    Console.WriteLine("Error code: {0}", response.StatusCode);
                    using (var data = resp.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        // Any error body that contains the text 500 is treated as a temporary
                        // server failure and prompts a retry message. Every other error body is
                        // reported to the user as an id or password problem.
                        if (reader.ReadToEnd().Contains("500"))
                        {
                            MessageBox.Show("일시적인 오류일 수 있습니다. 다시 시도해주세요.");
                        }
                        else
                        {
                            MessageBox.Show("통합정보시스템 아이디와 비밀번호를 확인해주세요");
                        }
                        return false;
                    }
                }
            }
            // Reached only when the status was OK and the body was read.
            return true;
        }
        #endregion
    }
}
