/*
 * Sends form-encoded HTTP POST requests and returns the response body as text, with fallback hosts
 * for a fixed set of service endpoints. For those endpoints a second URL comes from a named server
 * entry or a built-in default, and an exception or an empty reply moves the request on to it.
 * Login endpoints also get a back-up URL, tried before the second one. A successful "[ok]" login
 * reply is saved in application settings with an allowance of 20, and when the primary fails it
 * can stand in for later calls with the same id. WebResultParseData reads one ";key=value" field
 * from such replies.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace J3Main.Modules
{
    class NetUtil
    {
        /// <summary>GetWebPostResult with UTF-8 both ways (the callers that name no encoding).</summary>
        public static string GetWebPostResult(string _url, string _postdata = "")
        {
            return GetWebPostResult(_url, _postdata, Encoding.UTF8, Encoding.UTF8);
        }

        public static string GetWebPostResult(string _url, string _postdata, Encoding _writeEncode, Encoding _readEncode, bool _isShowMessageBox = true, string _sLogid = "")
        {
            // retryCnt numbers the attempt: 1 is the requested URL, 2 the first fallback, and 3
            // the second fallback, which only login endpoints have.
            int retryCnt = 1;
            bool bTryAgain = false;
            string rtnVal = string.Empty;

            string prevRequestedSuccUrl = string.Empty;
            string destUrl = string.Empty;
            string destUrlBack = string.Empty;
            string requestedSuccKey = string.Empty;
            string requestedSuccUrlBack = string.Empty;
            bool bIsCSReginfoValidRequestCmd = false;
            bool bIsBack = false;
            int requestedSuccKeyFreeRequestCnt = 0;

            // The saved "[ok]" reply and its remaining uses are read from settings once per call;
            // the count is written back only when the saved reply is actually returned.
            requestedSuccKey = J3Main.Properties.Settings.Default.CSLogin_SuccKey;
            requestedSuccKeyFreeRequestCnt = J3Main.Properties.Settings.Default.CSLogin_SuccCnt;
            destUrl = _url;

            ServerInfo si = null;

            // Each branch matches one exact endpoint URL and sets its fallback URLs; any other URL
            // leaves bTryAgain false and is tried once with no fallback.
            if (destUrl == "http://" + GVar.WAS_MJSOFT_URL + "/login/cs_login_v3.php")
            {
                si = GVar.ServerData.GetServerByName("정품확인_2차");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    prevRequestedSuccUrl = "http://" + si.host + "/was_login/login/cs_login_v3.php";
                    // host_back of the same server entry supplies the back-up login URL.
                    requestedSuccUrlBack = "http://" + si.host_back + "/was_login/login/cs_login_v3_back.php";
                }
                else
                {
                    prevRequestedSuccUrl = "http://203.0.113.12/was_login/login/cs_login_v3.php";
                    requestedSuccUrlBack = "http://203.0.113.13/was_login/login/cs_login_v3_back.php";
                }
                bTryAgain = true;
                // Marks the login variants, which follow the three-step order (primary, back-up
                // URL, second URL) and may use the saved reply.
                bIsCSReginfoValidRequestCmd = true;
            }
            else if (destUrl == "http://" + GVar.WAS_MJSOFT_URL + "/api/get_svc_state.php")
            {
                si = GVar.ServerData.GetServerByName("백업확인_2차");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    prevRequestedSuccUrl = "http://" + si.host + "/was_login/api/get_svc_state.php";
                }
                else
                {
                    prevRequestedSuccUrl = "http://203.0.113.12/was_login/api/get_svc_state.php";
                }
                bTryAgain = true;
            }
            else if (destUrl == "http://" + GVar.WAS_MJSOFT_URL + "/api/get_bug_ver_check.php")
            {
                si = GVar.ServerData.GetServerByName("버그버전확인_2차");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    prevRequestedSuccUrl = "http://" + si.host + "/was_login/api/get_bug_ver_check.php";
                }
                else
                {
                    prevRequestedSuccUrl = "http://203.0.113.12/was_login/api/get_bug_ver_check.php";
                }
                bTryAgain = true;
            }
            else if (destUrl == "http://" + GVar.WAS_MJSOFT_URL + "/login/web_membinfo.php")
            {
                si = GVar.ServerData.GetServerByName("MDB_정품확인_2차");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    prevRequestedSuccUrl = "http://" + si.host + "/was_login/login/web_membinfo.php";
                }
                else
                {
                    prevRequestedSuccUrl = "http://203.0.113.12/was_login/login/web_membinfo.php";
                }
                bTryAgain = true;
            }
            else if (destUrl == "http://" + GVar.MWAS_MJSOFT_URL + "/android_login/activation/check_act.php")
            {
                si = GVar.ServerData.GetServerByName("인증확인_2차");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    prevRequestedSuccUrl = "http://" + si.host + "/android_login/activation/check_act.php";
                }
                else
                {
                    prevRequestedSuccUrl = "http://203.0.113.14/android_login/activation/check_act.php";
                }
                bTryAgain = true;
            }
            else if (destUrl == "http://" + GVar.WAS_TEST_MJSOFT_URL + "/login/cs_login_v3.php")
            {
                si = GVar.ServerData.GetServerByName("정품확인_2차_테스트");
                if (si != null && string.IsNullOrEmpty(si.host) == false)
                {
                    prevRequestedSuccUrl = "http://" + si.host + "/was_login/login/cs_login_v3.php";
                    requestedSuccUrlBack = "http://" + si.host_back + "/was_login/login/cs_login_v3_back.php";
                }
                else
                {
                    prevRequestedSuccUrl = "http://203.0.113.12/was_login/login/cs_login_v3.php";
                    requestedSuccUrlBack = "http://203.0.113.14/was_login/login/cs_login_v3_back.php";
                }
                bTryAgain = true;
                bIsCSReginfoValidRequestCmd = true;
            }

            do
            {
                if (bIsCSReginfoValidRequestCmd)
                {
                    // Runs only on the pass after the primary attempt failed. Before the back-up
                    // URL is contacted, the saved reply is returned if it exists, still has uses
                    // left, starts with "[ok]" and its id field equals _sLogid. For example, a
                    // remaining count of 20 becomes 19 and is saved. bIsBack is cleared so this
                    // check happens once per call.
                    if (bIsBack == true)
                    {
                        bIsBack = false;
                        if (requestedSuccKey != string.Empty && requestedSuccKeyFreeRequestCnt > 0
                            && requestedSuccKey.StartsWith("[ok]")
                            && _sLogid == WebResultParseData(requestedSuccKey, "id"))
                        {
                            rtnVal = requestedSuccKey;
                            requestedSuccKeyFreeRequestCnt--;

                            J3Main.Properties.Settings.Default.CSLogin_SuccCnt = requestedSuccKeyFreeRequestCnt;
                            J3Main.Properties.Settings.Default.Save();
                            break;
                        }
                    }
                }

                try
                {
                    // 지정된 인코딩으로 바이트 배열로 변환한다.
                    byte[] postdata = _writeEncode.GetBytes(_postdata);

                    // http 요청을 생성하고 post방식 환경을 구한다
                    WebRequest request = WebRequest.Create(destUrl);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    // ContentLength is the byte count after encoding, which differs from the
                    // string length for non-ASCII text.
                    request.ContentLength = postdata.Length;

                    // 요청으로 보낼 postdata 스트림을 구한다
                    Stream dataStream = request.GetRequestStream();
                    dataStream.Write(postdata, 0, postdata.Length);
                    dataStream.Close();

                    // WEB 서버에서 오는 답변을 취득한다
                    WebResponse response = request.GetResponse();

                    // 답변 스트림을 구한다
                    Stream respone_stream = response.GetResponseStream();
                    StreamReader streamreader = new StreamReader(respone_stream, _readEncode);

                    rtnVal = streamreader.ReadToEnd();
                    // Every fresh "[ok]" login reply replaces the saved one and resets its
                    // remaining uses to 20.
                    if (bIsCSReginfoValidRequestCmd && rtnVal.StartsWith("[ok]"))
                    {
                        J3Main.Properties.Settings.Default.CSLogin_SuccKey = rtnVal;
                        J3Main.Properties.Settings.Default.CSLogin_SuccCnt = 20;
                        J3Main.Properties.Settings.Default.Save();
                    }

                    streamreader.Close();
                    respone_stream.Close();
                    response.Close();
                }
                catch (Exception)
                {
                    // In the catch, continue goes straight to the next attempt and skips the
                    // empty-reply check below. When no step is left, or the endpoint has no
                    // fallback, the method returns an empty string.
                    if (bTryAgain)
                    {
                        retryCnt++;
                        if(bIsCSReginfoValidRequestCmd)
                        {
                            if (retryCnt == 2)
                            {
                                bIsBack = true;
                                destUrl = requestedSuccUrlBack;
                                continue;
                            }
                            else if (retryCnt == 3)
                            {
                                destUrl = prevRequestedSuccUrl;
                                continue;
                            }
                        }
                        else
                        {
                            if (retryCnt == 2)
                            {
                                destUrl = prevRequestedSuccUrl;
                                continue;
                            }
                        }
                    }
                    return string.Empty;
                }

                // 리턴값 비었으면 다시 시도
                if (bTryAgain && rtnVal == string.Empty)
                {
                    retryCnt++;
                    if (bIsCSReginfoValidRequestCmd)
                    {
                        if (retryCnt == 2)
                        {
                            bIsBack = true;
                            destUrl = requestedSuccUrlBack;
                        }
                        else if (retryCnt == 3)
                        {
                            destUrl = prevRequestedSuccUrl;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (retryCnt == 2)
                        {
                            destUrl = prevRequestedSuccUrl;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            } while (true);

            return rtnVal;
        }

        /// <summary>
        /// Returns the text between ";key=" and the next ";" or the end of the text. Example: for
        /// "x;id=abc;n=1" and key "id", the match is at 1, nPos becomes 5, the next ";" is at 8,
        /// giving "abc". A key at the very start, with no leading ";", is not found.
        /// </summary>
        public static string WebResultParseData(string resultAllText, string skey)
        {
            int nPos = resultAllText.IndexOf(string.Format(";{0}=", skey));
            if (nPos == -1)
                return string.Empty;

            nPos += (skey.Length + 2);
            // Covers text that ends right after "=", such as "x;id=", where there is no value to
            // read.
            if (nPos >= resultAllText.Length)
                return string.Empty;

            int nEndPos = resultAllText.IndexOf(";", nPos);
            if (nEndPos == -1)
                nEndPos = resultAllText.Length;

            // An empty value such as ";id=;" also gives an empty string.
            if (nPos == nEndPos)
                return string.Empty;

            string str = resultAllText.Substring(nPos, nEndPos - nPos);
            return str;
        }
    }
}
