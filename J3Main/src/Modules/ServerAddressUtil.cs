/*
 * Keeps a local JSON file of server entries in sync with a remote HTTPS endpoint and reads it back
 * as typed objects. UpdateSettingFile reads the version stored in that file and sends it, with an
 * optional user value, as query parameters. When the reply's success flag is true, it overwrites
 * the file with the reply's data member. LoadServerData deserializes the same file into
 * ServerDataInfo, whose GetServerByName picks out one entry. The two methods share only the file
 * path under the application base directory, so calling the update first lets the load see fresh
 * data.
 */
using Newtonsoft.Json;
using MjLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace J3Main.Modules
{
    public class ServerInfo
    {
        /// <summary>
        /// These empty-string defaults remain when a property is missing from the JSON, so absent
        /// addresses read as "" rather than null.
        /// </summary>
        public string name { get; set; } = string.Empty;
        public string host { get; set; } = string.Empty;
        public string host_back { get; set; } = string.Empty;
        public string host_back2 { get; set; } = string.Empty;
    }

    public class ServerDataInfo
    {
        public string ver { get; set; }
        public List<ServerInfo> servers { get; set; }

        public ServerDataInfo()
        {
            // These defaults are what LoadServerData returns when the file is absent or
            // unreadable.
            ver = "0.0";
            servers = new List<ServerInfo>();
        }

        public ServerInfo GetServerByName(string _name)
        {
            // This is an exact, case-sensitive match that returns the earliest entry when names
            // repeat, and null when none matches.
            return servers.FirstOrDefault(s => s.name == _name);
        }
    }

    public static class ServerAddressUtil
    {
        private const string phpUrl = "https://203.0.113.10/serverinfo/server-address-checker.php";
        private const string jsonFileName = "server_address_setting.json";
        private static JsonSerializerSettings jsonSerializerSetting;

        static ServerAddressUtil()
        {
            // These settings are applied only when parsing the server reply, not the local file.
            jsonSerializerSetting = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
        }

        /// <summary>
        /// 서버 설정 파일 업데이트
        /// PHP에서 데이터 가져와 파일로 저장
        /// </summary>
        /// <returns>성공/실패</returns>
        public static bool UpdateSettingFile(string _user = "")
        {
            // The version stays empty when no local file exists, and the request then carries no
            // ver parameter.
            string ver = string.Empty;
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, jsonFileName);

            // 로컬 파일이 있는 경우 버전 정보 추출
            if (File.Exists(filePath))
            {
                try
                {
                    dynamic json = JsonConvert.DeserializeObject(File.ReadAllText(filePath, Encoding.UTF8));
                    // A file that exists but fails to parse makes the method return false before
                    // any request is sent. A missing ver leaves the value null, which is treated
                    // like empty below.
                    ver = json.ver;
                }
                catch
                {
                    return false;
                }
            }

            // PHP 파일 호출
            string url = string.IsNullOrEmpty(ver) ? phpUrl : phpUrl + "?ver=" + ver;
            // 외부 IP 사용 여부
            if (!string.IsNullOrEmpty(_user))
            {
                // The separator depends on whether ver already opened the query. With ver "1.2"
                // and user "x" the query is ?ver=1.2&user=x, and without a version it is ?user=x.
                url += string.IsNullOrEmpty(ver) ? "?user=" + _user : "&user=" + _user;
            }
            try
            {
                UriBuilder uriBuilder = new UriBuilder(url);
                // The scheme and port are forced to HTTPS on 443, whatever the constant's URL
                // says.
                uriBuilder.Scheme = "https";
                uriBuilder.Port = 443;
                var request = (HttpWebRequest)WebRequest.Create(uriBuilder.Uri.ToString());
                // The timeout is in milliseconds. When it expires the call throws, and the catch
                // below turns that into false.
                request.Timeout = 3000;
                request.Method = "GET";
                request.ContentType = "application/json;charset=UTF-8";

                using (var httpResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = httpResponse.GetResponseStream())
                        {
                            // 스트림에서 데이터 읽기
                            Encoding encoding = Encoding.GetEncoding("utf-8");

                            using (StreamReader reader = new StreamReader(stream, encoding))
                            {
                                dynamic json = JsonConvert.DeserializeObject(reader.ReadToEnd(), jsonSerializerSetting);

                                if (json.success == true)
                                {
                                    // Only the reply's data member is written, re-serialized with
                                    // indentation, so its top-level ver becomes what the next call
                                    // sends.
                                    string output = JsonConvert.SerializeObject(json.data, Formatting.Indented);

                                    // 파일 저장
                                    File.WriteAllText(filePath, output, Encoding.UTF8);

                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                // Network errors, non-success statuses (which GetResponse throws on), parse
                // failures and write failures all end here as false.
                return false;
            }
        }

        /// <summary>
        /// 서버 설정 파일을 가져옴
        /// </summary>
        /// <returns>json 파일 데이터</returns>
        public static ServerDataInfo LoadServerData()
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, jsonFileName);
                if(!File.Exists(path))
                {
                    return new ServerDataInfo();
                }
                // Malformed content falls into the catch and yields the default empty
                // ServerDataInfo.
                return JsonConvert.DeserializeObject<ServerDataInfo>(File.ReadAllText(path, Encoding.UTF8));
            }
            catch
            {
                return new ServerDataInfo();
            }
        }
    }
}
