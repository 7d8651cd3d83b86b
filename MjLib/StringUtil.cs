// MjLib.StringUtil: text helpers for Korean screens and printouts. Lengths are counted as the
// programs' database and printers count them: a Korean (non-ASCII) letter takes 2 bytes.
using System;
using System.Text;

namespace MjLib
{
	public static class StringUtil
	{
		static int ByteLength(char _c)
		{
			return _c > 0x7F ? 2 : 1;
		}

		/// <summary>Length in bytes, a Korean letter counting 2 ("가a" = 3).</summary>
		public static int GetKoreanLength(string _text)
		{
			int len = 0;
			foreach (char c in _text ?? string.Empty)
				len += ByteLength(c);
			return len;
		}

		/// <summary>The text cut to at most _maxBytes bytes, never through a Korean letter.</summary>
		public static string GetWordByByte(string _text, int _maxBytes)
		{
			StringBuilder sb = new StringBuilder();
			int len = 0;
			foreach (char c in _text ?? string.Empty)
			{
				len += ByteLength(c);
				if (len > _maxBytes)
					break;
				sb.Append(c);
			}
			return sb.ToString();
		}

		static readonly string[] Digits = { "", "일", "이", "삼", "사", "오", "육", "칠", "팔", "구" };
		static readonly string[] SmallUnits = { "", "십", "백", "천" };
		static readonly string[] BigUnits = { "", "만", "억", "조", "경" };

		/// <summary>
		/// An amount in Korean words as money is written out ("12345" = "일만이천삼백사십오",
		/// "1000000" = "일백만"); the fraction is dropped. Text that is not a number is returned as it is.
		/// </summary>
		public static string GetNumberToHangul(string _number)
		{
			decimal value;
			if (!decimal.TryParse((_number ?? string.Empty).Replace(",", ""), out value))
				return _number;
			string digits = Math.Abs(decimal.Truncate(value)).ToString("0");
			if (digits == "0")
				return "영";

			StringBuilder sb = new StringBuilder();
			int groups = (digits.Length + 3) / 4;
			digits = digits.PadLeft(groups * 4, '0');
			for (int g = 0; g < groups; g++)
			{
				string part = digits.Substring(g * 4, 4);
				if (part == "0000")
					continue;
				for (int i = 0; i < 4; i++)
				{
					int d = part[i] - '0';
					if (d > 0)
						sb.Append(Digits[d]).Append(SmallUnits[3 - i]);
				}
				sb.Append(BigUnits[groups - 1 - g]);
			}
			return (value < 0 ? "마이너스" : string.Empty) + sb.ToString();
		}

		/// <summary>A number in Roman numerals (4 = "IV", 12 = "XII"); "" for 0 or less.</summary>
		public static string GetRomaNum(int _number)
		{
			int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
			string[] marks = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < values.Length && _number > 0; i++)
			{
				while (_number >= values[i])
				{
					sb.Append(marks[i]);
					_number -= values[i];
				}
			}
			return sb.ToString();
		}
	}
}
