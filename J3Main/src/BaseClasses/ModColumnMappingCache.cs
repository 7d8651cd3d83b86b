using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using MjLib;
using Newtonsoft.Json;
using CallaVel.BaseClasses;

namespace J3Main.BaseClasses {
    /// <summary>
    /// 설정 저장소에 엑셀 컬럼 매핑 결과를 헤더 fingerprint 를 key 로 저장하는 로컬 캐시.
    /// (1) 같은 엑셀 레이아웃이면 캐시 사용 (2) API 호출 시 hints 제공
    /// </summary>
    public static class ModColumnMappingCache {
        private const int FORMAT_VERSION = 1;
        private const string KEY_PREFIX = "자동매핑_";   // 자동매핑_<fingerprint> = {"v":1,"cols":[...],"map":{"폐업일":20,...}}
        private const string LIST_KEY = "자동매핑_목록";      // 최근 레이아웃 fingerprint 목록 (JSON 배열)
        private const int MAX_LIST_JSON_LEN = 60000;   // 목록 JSON 60,000자 제한
        private const int MAX_HINT_LAYOUTS = 5;          // 최근 N개 레이아웃에서만 hint 수집
        private const int MAX_HINT_PAIRS = 60;          // hint 최대 쌍 수

        /// <summary>
        /// 정리: trim + 공백 제거 → 정렬 → "\n" join → SHA256 → 16 hex.
        /// 헤더 구성이 바뀌면 fingerprint 도 바뀐다 (기존 캐시는 쓰이지 않음).
        /// </summary>
        public static string BuildFingerprint(List<string> headers) {
            List<string> norm = new List<string>();
            if (headers != null) {
                foreach (string raw in headers) {
                    if (raw == null) { continue; }
                    string h = raw.Trim();
                    StringBuilder sb = new StringBuilder();
                    foreach (char ch in h) {
                        if (!char.IsWhiteSpace(ch)) { sb.Append(ch); }
                    }
                    string cleaned = sb.ToString();
                    // Headers that are null or only whitespace are skipped; if none remain the
                    // fingerprint is null and callers treat the layout as uncacheable.
                    if (cleaned.Length == 0) { continue; }
                    norm.Add(cleaned);
                }
            }
            if (norm.Count == 0) { return null; }
            norm.Sort(StringComparer.Ordinal);
            string joined = string.Join("\n", norm);
            byte[] hashBytes;
            using (SHA256 sha = SHA256.Create()) {
                hashBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(joined));
            }
            StringBuilder hex = new StringBuilder();
            // Only the first 8 hash bytes are used, giving a 16-character lowercase hex key.
            for (int i = 0; i < 8; i++) {
                hex.Append(hashBytes[i].ToString("x2"));
            }
            return hex.ToString();
        }

        /// <summary>현재 엑셀의 헤더로 캐시 조회. 같은 fingerprint AND 같은 컬럼명 순서여야 응답.</summary>
        public static Dictionary<string, int> Load(IConfigManager cfg, List<string> headers) {
            if (cfg == null) { return null; }
            string fp = BuildFingerprint(headers);
            if (fp == null) { return null; }
            MappingCacheEntry entry = ReadEntry(cfg, fp);
            if (entry == null) { return null; }
            // Fingerprints ignore order and whitespace, but stored column indexes depend on exact
            // position and text, so anything short of an exact match is a miss.
            if (!ColsMatchExactly(entry.cols, headers)) { return null; }   // 컬럼 순서·내용 일치 검증
            // A copy is returned so callers cannot modify the deserialized entry.
            return new Dictionary<string, int>(entry.map);
        }

        /// <summary>업로드 완료 후 매핑 결과를 캐시에 저장. LRU 유지.</summary>
        public static void Save(IConfigManager cfg, List<string> headers, Dictionary<string, int> mapping) {
            try {
                if (cfg == null) { return; }
                if (mapping == null || mapping.Count == 0) { return; }   // 매핑 0건은 저장 가치 없음
                string fp = BuildFingerprint(headers);
                if (fp == null) { return; }

                MappingCacheEntry entry = new MappingCacheEntry();
                entry.v = FORMAT_VERSION;
                // Headers are stored as given, untrimmed, so ColsMatchExactly compares against the
                // raw text and indexes in map resolve against this same list.
                entry.cols = headers;
                entry.map = new SortedDictionary<string, int>(mapping, StringComparer.Ordinal);

                // 자동매핑_<fp> 키 쓰기
                string entryJson = JsonConvert.SerializeObject(entry);
                // The entry is written before the list update; if the later steps fail the entry
                // stays stored but may be missing from the list.
                cfg.SetValue(KEY_PREFIX + fp, entryJson);

                // 자동매핑_목록 갱신 - LRU
                List<string> list = ReadList(cfg);
                // Moving the fingerprint to the front keeps the list ordered most recent first,
                // which both trimming and hint collection rely on.
                list.Remove(fp);
                list.Insert(0, fp);
                string listJson = JsonConvert.SerializeObject(list);

                // JSON 60,000자 제한 초과하면 오래된 항목부터 제거 (자동매핑_<fp> 키도 함께 삭제)
                while (listJson.Length > MAX_LIST_JSON_LEN && list.Count > 0) {
                    string oldest = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    cfg.DeleteKey(KEY_PREFIX + oldest);
                    listJson = JsonConvert.SerializeObject(list);
                }

                cfg.SetValue(LIST_KEY, listJson);
            } catch {
                // 캐시 쓰기 실패해도 업로드 흐름 자체는 성공이므로 조용히 무시
            }
        }

        /// <summary>
        /// API 호출 시 hints 로 보낼 (header, field) 쌍 목록을 cache 에서 모은다.
        /// 1) 현재 레이아웃과 fingerprint 가 같은 항목이 있으면 먼저 배치.
        /// 2) 최근 N개 레이아웃에서 (header,field) 쌍을 합쳐 중복 제거해서 60건 클램프.
        /// </summary>
        public static List<ColumnMappingHint> BuildHints(IConfigManager cfg, List<string> headers) {
            List<ColumnMappingHint> hints = new List<ColumnMappingHint>();
            try {
                if (cfg == null) { return hints; }
                List<string> list = ReadList(cfg);
                if (list.Count == 0) { return hints; }

                // HashSet<header + " " + field> — 중복 쌍 검사용 string key
                HashSet<string> seen = new HashSet<string>();
                string currentFp = BuildFingerprint(headers);

                // ① 현재 레이아웃 fingerprint 와 일치하는 항목이 있으면 먼저 배치
                bool usedCurrent = false;
                // The current layout is used only if it is still listed, so a trimmed layout
                // supplies no hints even if its entry key survived.
                if (currentFp != null && list.Contains(currentFp)) {
                    AppendHintsFromLayout(cfg, currentFp, hints, seen);
                    usedCurrent = true;
                    if (hints.Count >= MAX_HINT_PAIRS) { return Cap(hints); }
                }

                // ② 최근 N개 레이아웃에서 hint 수집 (현재 레이아웃은 ①에서 처리했으므로 건너뜀)
                int layoutsDone = 0;
                foreach (string fp in list) {
                    // The current layout does not count toward the five-layout limit, so up to six
                    // layouts may contribute.
                    if (layoutsDone >= MAX_HINT_LAYOUTS) { break; }
                    if (usedCurrent && fp == currentFp) { continue; }   // ① 에서 처리
                    AppendHintsFromLayout(cfg, fp, hints, seen);
                    layoutsDone++;
                    if (hints.Count >= MAX_HINT_PAIRS) { break; }
                }
                return Cap(hints);
            } catch {
                return new List<ColumnMappingHint>();   // 실패해도 빈 hints 반환 — 본 호출은 정상 진행
            }
        }

        private static void AppendHintsFromLayout(IConfigManager cfg, string fingerprint, List<ColumnMappingHint> hints, HashSet<string> seenPairs) {
            MappingCacheEntry entry = ReadEntry(cfg, fingerprint);
            if (entry == null || entry.cols == null || entry.map == null) { return; }
            foreach (KeyValuePair<string, int> kv in entry.map) {
                if (hints.Count >= MAX_HINT_PAIRS) { return; }
                int colIdx = kv.Value;
                // Indexes outside the stored column list are skipped instead of throwing, since
                // the stored JSON may not match.
                if (colIdx < 0 || colIdx >= entry.cols.Count) { continue; }
                string header = entry.cols[colIdx];
                string field = kv.Key;
                // The pair key joins with a space, so different pairs whose text contains spaces
                // can collide and one would be skipped.
                string pairKey = header + " " + field;
                if (!seenPairs.Add(pairKey)) { continue; }   // 중복 (header, field) 쌍은 건너뜀
                ColumnMappingHint h = new ColumnMappingHint();
                h.header = header;
                h.field = field;
                hints.Add(h);
            }
        }

        private static List<ColumnMappingHint> Cap(List<ColumnMappingHint> hints) {
            // Appends already stop at 60, so this is a final guard on the returned size.
            if (hints.Count > MAX_HINT_PAIRS) { return hints.GetRange(0, MAX_HINT_PAIRS); }
            return hints;
        }

        private static List<string> ReadList(IConfigManager cfg) {
            try {
                string json = cfg.GetValue(LIST_KEY, "");
                if (string.IsNullOrEmpty(json)) { return new List<string>(); }
                return JsonConvert.DeserializeObject<List<string>>(json) ?? new List<string>();
            } catch {
                return new List<string>();   // 파싱실패 → 빈 목록으로 폴백
            }
        }

        private static MappingCacheEntry ReadEntry(IConfigManager cfg, string fingerprint) {
            try {
                string json = cfg.GetValue(KEY_PREFIX + fingerprint, "");
                if (string.IsNullOrEmpty(json)) { return null; }
                MappingCacheEntry entry = JsonConvert.DeserializeObject<MappingCacheEntry>(json);
                if (entry == null) { return null; }
                // An entry with any other version reads as absent; it is not deleted here and
                // remains until trimmed or overwritten.
                if (entry.v != FORMAT_VERSION) { return null; }   // 버전 다르면 폐기.
                if (entry.cols == null || entry.map == null) { return null; }
                return entry;
            } catch {
                return null;   // 파싱실패 → 캐시 없음으로 폴백
            }
        }

        private static bool ColsMatchExactly(List<string> storedCols, List<string> currentHeaders) {
            if (storedCols == null || currentHeaders == null) { return false; }
            if (storedCols.Count != currentHeaders.Count) { return false; }
            for (int i = 0; i < storedCols.Count; i++) {
                if (!string.Equals(storedCols[i], currentHeaders[i], StringComparison.Ordinal)) { return false; }
            }
            return true;
        }
    }

    /// <summary>자동매핑 캐시 항목 한 건. JSON round-trip 용 — 설정에 저장되는 모양 그대로.</summary>
    internal class MappingCacheEntry {
        public int v { get; set; }                                          // 캐시 포맷 버전 (FORMAT_VERSION). 다르면 폐기.
        public List<string> cols { get; set; }                              // 이 레이아웃의 원본 헤더 컬럼명 목록 (순서 유지). Load/BuildHints 에서 사용
        /// <summary>
        /// Sorted ordinal keys make the serialized JSON deterministic and fix the order in which
        /// hints are produced from one layout.
        /// </summary>
        public SortedDictionary<string, int> map { get; set; }              // 필드명 → 엑셀 컬럼 인덱스. SortedDictionary 라 키 정렬된 상태로 직렬화
    }
}
