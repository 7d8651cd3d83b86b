/*
 * Decodes a received KIS response body for inspection. The bytes are cut at the last ETX, the
 * first two bytes are read as marker bytes and the next two as an ASCII trade code, and the rest
 * is split at each FS byte with every field decoded as code page 949. DumpResponse prints the
 * header and numbered fields to the console. DumpResponse_List prints only the header and returns
 * the fields as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace J3Main.BaseClasses.KIS.KISDevice
{
    public static class KISResult
    {
        // 국내 EUC-KR
        private static readonly System.Text.Encoding TextEncoding = System.Text.Encoding.GetEncoding(949);

        public static void DumpResponse(byte[] bodyWithEtx)
        {
            // bodyWithEtx = STX...ETX까지 (LRC 제외 버전)
            int etxIdx = Array.LastIndexOf(bodyWithEtx, (byte)0x03);
            if (etxIdx < 0) etxIdx = bodyWithEtx.Length;

            var content = bodyWithEtx.Take(etxIdx).ToArray();
            if (content.Length < 4) { Console.WriteLine("RESP too short"); return; }

            byte mark1 = content[0];
            byte mark2 = content[1];
            string tradeCode = System.Text.Encoding.ASCII.GetString(content, 2, 2);

            Console.WriteLine("=== RESP HEADER ===");
            Console.WriteLine($"Mark: 0x{mark1:X2} 0x{mark2:X2}");
            Console.WriteLine($"TradeCode: {tradeCode}");

            // 이후는 FS(0x1C) 구분자로 파싱
            var fsFields = SplitByByte(content.Skip(4).ToArray(), 0x1C);

            Console.WriteLine("=== RESP FIELDS (FS split) ===");
            for (int i = 0; i < fsFields.Count; i++)
            {
                var s = DecodeField(fsFields[i]);
                // CR and LF are turned into the two-character texts \r and \n so each field stays
                // on one console line.
                s = s.Replace("\r", "\\r").Replace("\n", "\\n");
                Console.WriteLine($"[{i}] '{s}'");
            }
        }

        // ExecuteTrade() 에서 넘기기 좋은 “문자열 리스트” 버전도 준비
        public static List<string> DumpResponse_List(byte[] bodyWithEtx)
        {
            var outList = new List<string>();

            int etxIdx = Array.LastIndexOf(bodyWithEtx, (byte)0x03);
            if (etxIdx < 0) etxIdx = bodyWithEtx.Length;

            var content = bodyWithEtx.Take(etxIdx).ToArray();
            // A body shorter than four bytes returns null, not an empty list, so callers must
            // check for null.
            if (content.Length < 4)
            {
                Console.WriteLine("RESP too short");
                return null;
            }

            byte mark1 = content[0];
            byte mark2 = content[1];
            string tradeCode = System.Text.Encoding.ASCII.GetString(content, 2, 2);

            Console.WriteLine("=== RESP HEADER ===");
            Console.WriteLine($"Mark: 0x{mark1:X2} 0x{mark2:X2}");
            Console.WriteLine($"TradeCode: {tradeCode}");

            // Mark(2) + TradeCode(2) 제외하고 FS(0x1C)로 자르기
            var fsFields = SplitByByte(content.Skip(4).ToArray(), 0x1C);

            Console.WriteLine("=== RESP FIELDS (FS split) ===");
            for (int i = 0; i < fsFields.Count; i++)
            {
                var s = DecodeField(fsFields[i]);
                s = s.Replace("\r", "\\r").Replace("\n", "\\n");
                outList.Add(s);
            }

            return outList;
        }

        /// <summary>
        /// Always returns at least one entry, because the part after the last delimiter is added
        /// even when empty. For example, {0x41, 0x1C} gives two fields with the second empty, and
        /// an empty array gives one empty field.
        /// </summary>
        private static List<byte[]> SplitByByte(byte[] data, byte delimiter)
        {
            var result = new List<byte[]>();
            int start = 0;

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == delimiter)
                {
                    result.Add(data.Skip(start).Take(i - start).ToArray());
                    start = i + 1;
                }
            }

            if (start <= data.Length)
                result.Add(data.Skip(start).ToArray());

            return result;
        }

        private static string DecodeField(byte[] fieldBytes)
        {
            if (fieldBytes == null || fieldBytes.Length == 0) return "";
            return TextEncoding.GetString(fieldBytes);
        }
    }
}
