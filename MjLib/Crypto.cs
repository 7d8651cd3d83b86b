// MjLib.Crypto: the encryption and hashes the programs use.
// AES-128 (CBC, PKCS7): the key text's UTF-8 bytes, zero-padded or cut to 16, are both key and IV;
// the cipher text is upper-case hex. DES (CBC, PKCS7): the same with 8 bytes; the cipher text is
// Base64. Hashes are lower-case hex of the text's UTF-8 bytes (as MySQL's SHA2(), SHA1(), MD5()).
// A cipher text that is not valid for the key decrypts to "".
using System;
using System.Security.Cryptography;
using System.Text;

namespace MjLib
{
	public static class Crypto
	{
		static byte[] KeyBytes(string _key, int _size)
		{
			byte[] key = new byte[_size];
			byte[] text = Encoding.UTF8.GetBytes(_key ?? string.Empty);
			Array.Copy(text, key, Math.Min(text.Length, _size));
			return key;
		}

		static byte[] Transform(SymmetricAlgorithm _alg, string _key, int _keySize, byte[] _data, bool _encrypt)
		{
			using (_alg)
			{
				_alg.Mode = CipherMode.CBC;
				_alg.Padding = PaddingMode.PKCS7;
				_alg.Key = KeyBytes(_key, _keySize);
				_alg.IV = KeyBytes(_key, _alg.BlockSize / 8);
				using (ICryptoTransform t = _encrypt ? _alg.CreateEncryptor() : _alg.CreateDecryptor())
					return t.TransformFinalBlock(_data, 0, _data.Length);
			}
		}

		public static string EncryptAES128(string _plainText, string _key)
		{
			byte[] data = Transform(Aes.Create(), _key, 16, Encoding.UTF8.GetBytes(_plainText ?? string.Empty), true);
			return ToHex(data).ToUpperInvariant();
		}

		public static string DecryptAES128(string _cipherText, string _key)
		{
			try
			{
				return Encoding.UTF8.GetString(Transform(Aes.Create(), _key, 16, FromHex(_cipherText), false));
			}
			catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
			{
				return string.Empty;
			}
		}

		public static string EncryptDES(string _plainText, string _key)
		{
			return Convert.ToBase64String(Transform(DES.Create(), _key, 8, Encoding.UTF8.GetBytes(_plainText ?? string.Empty), true));
		}

		public static string DecryptDES(string _cipherText, string _key)
		{
			try
			{
				return Encoding.UTF8.GetString(Transform(DES.Create(), _key, 8, Convert.FromBase64String(_cipherText ?? string.Empty), false));
			}
			catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
			{
				return string.Empty;
			}
		}

		public static string GetSHA256Hash(string _text) { return Hash(SHA256.Create(), _text); }
		public static string GetSHA1Hash(string _text) { return Hash(SHA1.Create(), _text); }
		public static string GetMD5Hash(string _text) { return Hash(MD5.Create(), _text); }

		static string Hash(HashAlgorithm _alg, string _text)
		{
			using (_alg)
				return ToHex(_alg.ComputeHash(Encoding.UTF8.GetBytes(_text ?? string.Empty)));
		}

		static string ToHex(byte[] _data)
		{
			StringBuilder sb = new StringBuilder(_data.Length * 2);
			foreach (byte b in _data)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}

		static byte[] FromHex(string _hex)
		{
			if (_hex == null || _hex.Length % 2 != 0)
				throw new FormatException("Not a hex text.");
			byte[] data = new byte[_hex.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(_hex.Substring(i * 2, 2), 16);
			return data;
		}
	}
}
