// MjLib.DataVerify: checks and formats of the numbers and addresses the programs keep: e-mail,
// zip code, business registration number (사업자번호, 10 digits with its check digit), resident
// registration number (주민번호, 13 digits with its check digit), telephone numbers, passwords.
// Dashes and spaces in a number are ignored.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MjLib.Properties;

namespace MjLib
{
	public static class DataVerify
	{
		static string DigitsOf(string _text)
		{
			return new string((_text ?? string.Empty).Where(c => c != '-' && c != ' ').ToArray());
		}

		static bool Fail(bool _isShowMsg, string _msg)
		{
			if (_isShowMsg)
				MsgBox.ShowExclamation(_msg);
			return false;
		}

		public static bool IsValidEmail(string _email)
		{
			return Regex.IsMatch(_email ?? string.Empty, @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}$");
		}

		/// <summary>5 digits (국가기초구역번호) or the old 6 ("123-456").</summary>
		public static bool IsValidZipCode(string _zipCode)
		{
			return Regex.IsMatch(_zipCode ?? string.Empty, @"^(\d{5}|\d{3}-?\d{3})$");
		}

		public static bool IsNumeric(string _text)
		{
			double d;
			return double.TryParse(_text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d);
		}

		public static bool IsValidSaUpNumb(string _number) { return IsValidSaUpNumb(_number, false); }

		/// <summary>사업자번호: weights 1,3,7,1,3,7,1,3,5, plus the tens of digit 9 times 5; the check digit closes the sum to a multiple of 10.</summary>
		public static bool IsValidSaUpNumb(string _number, bool _isShowMsg)
		{
			string d = DigitsOf(_number);
			if (d.Length != 10 || !d.All(char.IsDigit))
				return Fail(_isShowMsg, Resources.MSG_INVALID_SAUP_NUMB);
			int[] w = { 1, 3, 7, 1, 3, 7, 1, 3, 5 };
			int sum = 0;
			for (int i = 0; i < 9; i++)
				sum += (d[i] - '0') * w[i];
			sum += (d[8] - '0') * 5 / 10;
			return (10 - sum % 10) % 10 == d[9] - '0' || Fail(_isShowMsg, Resources.MSG_INVALID_SAUP_NUMB);
		}

		public static bool IsValidJuMinNumb(string _number) { return IsValidJuMinNumb(_number, false); }

		/// <summary>주민번호: weights 2..9,2..5 on the first 12 digits; check digit = (11 - sum % 11) % 10.</summary>
		public static bool IsValidJuMinNumb(string _number, bool _isShowMsg)
		{
			string d = DigitsOf(_number);
			if (d.Length != 13 || !d.All(char.IsDigit))
				return Fail(_isShowMsg, Resources.MSG_INVALID_JUMIN_NUMB);
			int[] w = { 2, 3, 4, 5, 6, 7, 8, 9, 2, 3, 4, 5 };
			int sum = 0;
			for (int i = 0; i < 12; i++)
				sum += (d[i] - '0') * w[i];
			return (11 - sum % 11) % 10 == d[12] - '0' || Fail(_isShowMsg, Resources.MSG_INVALID_JUMIN_NUMB);
		}

		/// <summary>Either a business or a resident registration number.</summary>
		public static bool IsValidSaUpJuMinNumb(string _number)
		{
			return IsValidSaUpNumb(_number) || IsValidJuMinNumb(_number);
		}

		public static bool IsValidPassword(string _password) { return IsValidPassword(_password, false); }

		/// <summary>At least 8 characters with a letter and a digit; a refusal shows the rule's message unless _isSilent
		/// (every caller passes false and only puts the focus back).</summary>
		public static bool IsValidPassword(string _password, bool _isSilent)
		{
			string pw = _password ?? string.Empty;
			if (pw.Length >= 8 && pw.Any(char.IsLetter) && pw.Any(char.IsDigit))
				return true;
			return Fail(!_isSilent, Resources.MSG_INVALID_PASSWORD);
		}

		/// <summary>"123-45-67890" into _value when the text holds 10 digits.</summary>
		public static bool FormatSaUpNumb(string _number, ref string _value, bool _isShowMsg)
		{
			string d = DigitsOf(_number);
			if (d.Length != 10 || !d.All(char.IsDigit))
				return Fail(_isShowMsg, Resources.MSG_INVALID_SAUP_NUMB);
			_value = d.Substring(0, 3) + "-" + d.Substring(3, 2) + "-" + d.Substring(5);
			return true;
		}

		/// <summary>"123456-1234567" into _value when the text holds 13 digits.</summary>
		public static bool FormatJuMinNumb(string _number, ref string _value, bool _isShowMsg)
		{
			string d = DigitsOf(_number);
			if (d.Length != 13 || !d.All(char.IsDigit))
				return Fail(_isShowMsg, Resources.MSG_INVALID_JUMIN_NUMB);
			_value = d.Substring(0, 6) + "-" + d.Substring(6);
			return true;
		}

		/// <summary>
		/// A telephone number with its dashes: "02-123-4567", "031-1234-5678", "010-1234-5678",
		/// "1588-1234". Text that is no such number is returned as it is.
		/// </summary>
		public static string FormatTelNumb(string _number)
		{
			string d = DigitsOf(_number);
			if (!d.All(char.IsDigit))
				return _number;
			if (d.Length == 8 && d[0] == '1')
				return d.Substring(0, 4) + "-" + d.Substring(4);
			if (d.StartsWith("02") && (d.Length == 9 || d.Length == 10))
				return "02-" + d.Substring(2, d.Length - 6) + "-" + d.Substring(d.Length - 4);
			if (d.StartsWith("0") && (d.Length == 10 || d.Length == 11))
				return d.Substring(0, 3) + "-" + d.Substring(3, d.Length - 7) + "-" + d.Substring(d.Length - 4);
			return _number;
		}
	}
}
