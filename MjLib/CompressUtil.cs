// MjLib.CompressUtil: text packed with GZip into Base64 (settings backups) and back.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace MjLib
{
	public static class CompressUtil
	{
		public static string ZipToBase64String(string _text)
		{
			// A null text is packed as an empty string, so the result is always valid Base64 of a
			// GZip stream, and UTF-8 matches the reader used in UnZipFromBase64String.
			byte[] data = Encoding.UTF8.GetBytes(_text ?? string.Empty);
			using (MemoryStream ms = new MemoryStream())
			{
				// The GZipStream is disposed before ms.ToArray so that its last block and trailer
				// are flushed into ms; reading ms earlier would give a truncated stream.
				using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
					gz.Write(data, 0, data.Length);
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		public static string UnZipFromBase64String(string _base64)
		{
			// Input that is not Base64 throws FormatException before any decompression.
			using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(_base64)))
			using (GZipStream gz = new GZipStream(ms, CompressionMode.Decompress))
			using (StreamReader sr = new StreamReader(gz, Encoding.UTF8))
				return sr.ReadToEnd();
		}
	}
}
