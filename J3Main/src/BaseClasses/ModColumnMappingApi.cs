/*
 * Sends Excel headers, target fields, hints and sample rows to a column-mapping endpoint on the
 * OCR host, and returns which column each field maps to. Each data cell first goes through
 * MaskCellValue, which tries patterns in a fixed order and returns the first masked form or the
 * unchanged value. RequestMapping masks only the rows, posts the request as UTF-8 JSON with a
 * bearer header, and filters the returned items. Failures do not throw; they come back as
 * success=false with an error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using CallaVel.BaseClasses;

namespace J3Main.BaseClasses {
    /// <summary>
    /// 엑셀 업로드 자동매핑 API 호출.
    /// OCR 서버의 POST /api/v1/excel/columns-mapping 을 호출해
    /// 헤더 목록과 대상 필드 목록을 보내고, 필드별 컬럼 매핑을 돌려받는다.
    /// 실패(서버 에러·타임아웃 등)하면 success=false 로 반환한다.
    /// </summary>
    public static class ModColumnMappingApi {
        /// <summary>
        /// Static field initializers run before this body, so OCR_HOST already holds its default
        /// here; a server entry with a non-empty host replaces it.
        /// </summary>
        static ModColumnMappingApi() {
            J3Main.Modules.ServerInfo server = GVar.ServerData.GetServerByName("OCR서버");
            if (server != null && !string.IsNullOrEmpty(server.host)) {
                OCR_HOST = server.host;
            }
            if (OCR_HOST.IndexOf("://") < 0) { OCR_HOST = "https://" + OCR_HOST; }
        }
        private static string OCR_HOST = "https://203.0.113.10";
        private const string MAPPING_API_KEY = "YOUR_MAPPING_API_KEY";
        private const string MAPPING_PATH = "/api/v1/excel/columns-mapping";
        /// <summary>
        /// Used for both the response timeout and the stream read/write timeout.
        /// </summary>
        private const int TIMEOUT_MS = 20000;          // 단발 20초

        /// <summary>값의 민감정보 형태만 * 처리. 통과 시 원본 그대로 반환. 개인정보 보호.</summary>
        private static readonly Regex REGEX_EMAIL = new Regex(@"^([^@\s]+)@([^@\s]+)$");
        /// <summary>
        /// Six digits, a dash, then a digit 1–4 and six more digits; every digit is masked, e.g.
        /// "900101-1234567" → "******-*******".
        /// </summary>
        private static readonly Regex REGEX_JUMIN = new Regex(@"^\d{6}-[1-4]\d{6}$");
        /// <summary>
        /// Ten digits with optional dashes; the first five are kept, e.g. "123-45-67890" →
        /// "123-45-*****".
        /// </summary>
        private static readonly Regex REGEX_BIZ_NO = new Regex(@"^\d{3}-?\d{2}-?\d{5}$");
        /// <summary>
        /// The groups are prefix, separator, middle, separator and last four; only the middle is
        /// starred, e.g. "010-1234-5678" → "010-****-5678".
        /// </summary>
        private static readonly Regex REGEX_PHONE = new Regex(@"^(0\d{1,2})([-) ]?)(\d{3,4})([- ]?)(\d{4})$");
        private static readonly Regex REGEX_LONG_DIGITS = new Regex(@"^[\d\- ]+$");
        private static readonly Regex REGEX_HANGUL_NAME = new Regex(@"^[가-힣]{2,4}$");
        private static readonly string[] ADDRESS_PREFIXES = new string[] {
            "서울", "부산", "대구", "인천", "광주", "대전", "울산", "세종",
            "경기", "강원", "충북", "충남", "충청", "전북", "전남", "전라",
            "경북", "경남", "경상", "제주"
        };

        /// <summary>단일 셀 값 마스킹. 통과 시 원본 그대로 반환.</summary>
        public static string MaskCellValue(string _value) {
            if (string.IsNullOrEmpty(_value)) { return _value; }
            string v = _value.Trim();

            Match m = REGEX_EMAIL.Match(v);
            if (m.Success) {
                string local = m.Groups[1].Value;
                int keep = local.Length <= 2 ? 1 : 2;
                return local.Substring(0, keep) + new string('*', local.Length - keep) + "@" + m.Groups[2].Value;
            }
            if (REGEX_JUMIN.IsMatch(v)) { return MaskDigits(v, 0); }
            if (REGEX_BIZ_NO.IsMatch(v)) { return MaskDigits(v, 5); }
            Match p = REGEX_PHONE.Match(v);
            if (p.Success) {
                return p.Groups[1].Value + p.Groups[2].Value + new string('*', p.Groups[3].Value.Length) + p.Groups[4].Value + p.Groups[5].Value;
            }
            // Only strings of digits, dashes and spaces with at least ten digits are masked,
            // keeping three: "1234 5678 90" → "123* **** **". Shorter runs fall through.
            if (REGEX_LONG_DIGITS.IsMatch(v)) {
                int digitCount = 0;
                foreach (char c in v) { if (c >= '0' && c <= '9') { digitCount++; } }
                if (digitCount >= 10) { return MaskDigits(v, 3); }
            }
            // Two to four Hangul syllables: two → first + "*", three → middle starred, four →
            // first + "**" + last.
            if (REGEX_HANGUL_NAME.IsMatch(v)) {
                if (v.Length == 2) { return v.Substring(0, 1) + "*"; }
                if (v.Length == 3) { return v.Substring(0, 1) + "*" + v.Substring(2); }
                return v.Substring(0, 1) + "**" + v.Substring(3);
            }

            // A value of three or more tokens whose first token starts with a listed prefix keeps
            // its first two tokens and ends in "***"; the original whitespace is collapsed to
            // single spaces.
            string[] tokens = v.Split(new char[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length >= 3) {
                foreach (string prefix in ADDRESS_PREFIXES) {
                    if (tokens[0].StartsWith(prefix, System.StringComparison.Ordinal)) {
                        return tokens[0] + " " + tokens[1] + " ***";
                    }
                }
            }
            // Returns the untrimmed input, so unmatched values keep their surrounding whitespace,
            // while masked results are built from the trimmed text.
            return _value;
        }

        /// <summary>
        /// Replaces every ASCII digit after the first _keepDigits with '*' and copies all other
        /// characters, so separators stay in place.
        /// </summary>
        private static string MaskDigits(string _value, int _keepDigits) {
            StringBuilder sb = new StringBuilder(_value.Length);
            int seen = 0;
            foreach (char c in _value) {
                if (c >= '0' && c <= '9') {
                    sb.Append(seen < _keepDigits ? c : '*');
                    seen++;
                } else {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>데이터 행 셀 마스킹. null 행은 그대로 둔다.</summary>
        private static List<List<string>> MaskRows(List<List<string>> _rows) {
            if (_rows == null) { return null; }
            List<List<string>> masked = new List<List<string>>(_rows.Count);
            foreach (List<string> row in _rows) {
                // Null rows stay null in the same position, so row indexes line up with the input.
                if (row == null) { masked.Add(null); continue; }
                List<string> cells = new List<string>(row.Count);
                foreach (string cell in row) { cells.Add(MaskCellValue(cell)); }
                masked.Add(cells);
            }
            return masked;
        }

        /// <summary>자동매핑 호출</summary>
        public static ColumnMappingApiResult RequestMapping(ColumnMappingRequest _request) {
            // The result starts as a failure with an empty list, so every return path gives
            // non-null mappings.
            ColumnMappingApiResult r = new ColumnMappingApiResult();
            r.success = false;
            r.mappings = new List<ColumnMappingItem>();
            r.errorMessage = string.Empty;

            if (_request == null) {
                r.errorMessage = Properties.Resources.Str14334;
                return r;
            }

            try {
                string url = OCR_HOST.TrimEnd('/') + MAPPING_PATH;

                // TLS1.1/1.2 사용 추가
                try {
                    // OR-ing adds these protocols without turning off ones already enabled; the
                    // setting applies to the whole process.
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                } catch (NotSupportedException) {
                    // .NET 버전에 따라 미지원. 직전 기본값 유지
                }
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json";
                req.Timeout = TIMEOUT_MS;
                req.ReadWriteTimeout = TIMEOUT_MS;
                req.Headers["Authorization"] = "Bearer " + MAPPING_API_KEY;

                // A copy is made so the caller's rows are left unmasked; the other lists are
                // shared by reference.
                ColumnMappingRequest masked = new ColumnMappingRequest();
                masked.headers = _request.headers;
                masked.taken_columns = _request.taken_columns;
                masked.targets = _request.targets;
                masked.hints = _request.hints;
                masked.rows = MaskRows(_request.rows);  // 행 값만 마스킹, headers/hints 는 원본
                string sendJson = JsonConvert.SerializeObject(masked);
                byte[] data = Encoding.UTF8.GetBytes(sendJson);
                // The length is the UTF-8 byte count, not the character count, because Korean text
                // takes several bytes per character.
                req.ContentLength = data.Length;
                using (Stream reqStream = req.GetRequestStream()) {
                    reqStream.Write(data, 0, data.Length);
                }

                string resText = string.Empty;
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8)) {
                        resText = sr.ReadToEnd();
                    }
                }

                // An empty or "null" body parses to null and still gives success with no mappings.
                ColumnMappingResponse parsed = JsonConvert.DeserializeObject<ColumnMappingResponse>(resText);
                if (parsed != null && parsed.mappings != null) {
                    foreach (ColumnMappingItem item in parsed.mappings) {
                        if (item == null) { continue; }
                        if (string.IsNullOrEmpty(item.field)) { continue; }
                        if (item.column < 0) { continue; }   // 미인식 컬럼은 제외
                        r.mappings.Add(item);
                    }
                }
                r.success = true;
                return r;
            } catch (WebException we) {
                // GetResponse also raises WebException for HTTP error statuses; those report the
                // exception message, and only timeouts get the resource text.
                if (we.Status == WebExceptionStatus.Timeout) {
                    r.errorMessage = Properties.Resources.Str14335;
                } else {
                    r.errorMessage = we.Message;
                }
                return r;
            } catch (Exception ex) {
                r.errorMessage = ex.Message;
                return r;
            }
        }
    }
}
