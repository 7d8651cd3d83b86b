// Tests of MjLib's crypto, text and number rules.
using global::MjLib;
using Xunit;

namespace Tests.MjLibTests
{
	public class UtilTests
	{
		[Fact]
		public void CryptoMatchesTheStandardAlgorithms()
		{
			// openssl enc -aes-128-cbc / -des-cbc with the key text's bytes as key and IV.
			Assert.Equal("604922E67FDD7C9553D11BA5C0F4889C", Crypto.EncryptAES128("hello", "J3KEY"));
			// The hex text from EncryptAES128 decrypts back to the plain text with the same key.
			Assert.Equal("hello", Crypto.DecryptAES128("604922E67FDD7C9553D11BA5C0F4889C", "J3KEY"));
			// DES output is Base64, while AES output is upper-case hex.
			Assert.Equal("fWS8kMFmHz8Ygb2DhxS/vw==", Crypto.EncryptDES("M12345678", "J3KEY"));
			Assert.Equal("M12345678", Crypto.DecryptDES("fWS8kMFmHz8Ygb2DhxS/vw==", "J3KEY"));
			// A round trip with Korean text and a sign checks that multi-byte characters survive.
			Assert.Equal("비밀번호!", Crypto.DecryptAES128(Crypto.EncryptAES128("비밀번호!", "<CRYPT_KEY>"), "<CRYPT_KEY>"));
			// A placeholder or a wrong key gives no text.
			Assert.Equal("", Crypto.DecryptAES128("<ENCRYPTED_DB_PASSWORD>", "<CRYPT_KEY>"));
			// A wrong key gives "" rather than an exception.
			Assert.Equal("", Crypto.DecryptAES128("604922E67FDD7C9553D11BA5C0F4889C", "OTHER"));
			// Hashes come back as lower-case hex: 64 characters for SHA-256, 40 for SHA-1 and 32
			// for MD5.
			Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Crypto.GetSHA256Hash("abc"));
			Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Crypto.GetSHA1Hash("abc"));
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Crypto.GetMD5Hash("abc"));
			// Zipping to Base64 and back returns the same Korean text.
			Assert.Equal("설정 백업", CompressUtil.UnZipFromBase64String(CompressUtil.ZipToBase64String("설정 백업")));
		}

		[Theory]
		[InlineData("12345", "일만이천삼백사십오")]
		[InlineData("1000000", "일백만")]
		[InlineData("100010000", "일억일만")]
		[InlineData("12345.9", "일만이천삼백사십오")]
		[InlineData("0", "영")]
		public void AmountsInKoreanWords(string _number, string _words)
		{
			// The decimal part is dropped, not rounded: 12345.9 is read as 12345. Empty
			// ten-thousand groups, as in 100010000, leave no words.
			Assert.Equal(_words, StringUtil.GetNumberToHangul(_number));
		}

		[Fact]
		public void TextIsMeasuredAndCutInBytes()
		{
			// A Hangul syllable counts as 2 bytes and other characters as 1, so 2 + 2 + 1 + 1 + 1
			// = 7.
			Assert.Equal(7, StringUtil.GetKoreanLength("가나a-b"));
			// The cut never splits a syllable. Five bytes hold two syllables (4 bytes), since a
			// third would need 6. In the second case 1 + 1 + 2 fills 4 bytes exactly.
			Assert.Equal("가나", StringUtil.GetWordByByte("가나다", 5));
			Assert.Equal("ab가", StringUtil.GetWordByByte("ab가나", 4));
			Assert.Equal("IV", StringUtil.GetRomaNum(4));
			// 10 and 2 give "X" and "II", which join to "XII". Zero gives "".
			Assert.Equal("XII", StringUtil.GetRomaNum(10) + StringUtil.GetRomaNum(2));
			Assert.Equal("", StringUtil.GetRomaNum(0));
		}

		[Theory]
		[InlineData("124-81-00998", true, false)]
		[InlineData("1248100997", false, false)]
		[InlineData("800101-1234560", false, true)]
		[InlineData("8001011234561", false, false)]
		[InlineData("12345", false, false)]
		public void RegistrationNumbersKeepTheirCheckDigit(string _number, bool _isSaUp, bool _isJuMin)
		{
			Assert.Equal(_isSaUp, DataVerify.IsValidSaUpNumb(_number));
			Assert.Equal(_isJuMin, DataVerify.IsValidJuMinNumb(_number, false));
			// The combined check accepts a number that passes either single check. Changing the
			// last digit makes both checks fail.
			Assert.Equal(_isSaUp || _isJuMin, DataVerify.IsValidSaUpJuMinNumb(_number));
		}

		[Fact]
		public void AddressesNumbersAndPasswordsAreChecked()
		{
			Assert.True(DataVerify.IsValidEmail("a.b@mail.co.kr"));
			// A domain without a dot is refused.
			Assert.False(DataVerify.IsValidEmail("a.b@mail"));
			Assert.True(DataVerify.IsValidZipCode("06236"));
			Assert.True(DataVerify.IsValidZipCode("123-456"));
			// A zip code has either five digits or 3-3 digits with a hyphen, so four digits are
			// refused.
			Assert.False(DataVerify.IsValidZipCode("1234"));
			// Numbers with area code 02 split 2-3-4. Mobile numbers split 3-4-4 even when partly
			// hyphenated. Eight digits split 4-4. Text that is not a number is returned unchanged.
			Assert.Equal("02-123-4567", DataVerify.FormatTelNumb("021234567"));
			Assert.Equal("010-1234-5678", DataVerify.FormatTelNumb("010-12345678"));
			Assert.Equal("1588-1234", DataVerify.FormatTelNumb("15881234"));
			Assert.Equal("내선 12", DataVerify.FormatTelNumb("내선 12"));
			string value = "";
			// The formatted number is written into value through ref, and the call returns true.
			Assert.True(DataVerify.FormatSaUpNumb("1248100998", ref value, false));
			Assert.Equal("124-81-00998", value);
			Assert.True(DataVerify.IsValidPassword("abcd1234", false));
			// The callers pass false and only refocus: the refusal shows the rule's message (stderr where WPF is missing).
			var err = new System.IO.StringWriter();
			var stderr = System.Console.Error;
			// Standard error is redirected to capture the refusal message. The finally block
			// restores it even when the assert throws, so later tests do not write into this
			// writer.
			System.Console.SetError(err);
			try { Assert.False(DataVerify.IsValidPassword("abcdefgh", false)); }
			finally { System.Console.SetError(stderr); }
			Assert.Contains(global::MjLib.Properties.Resources.MSG_INVALID_PASSWORD, err.ToString());
		}
	}
}
