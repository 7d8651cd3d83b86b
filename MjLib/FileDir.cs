// MjLib.FileDir: file and folder helpers.
using System;
using System.IO;
using MjLib.Properties;

namespace MjLib
{
	public static class FileDir
	{
		public static void CreateDirectoryIfNotExist(string _path)
		{
			if (!Directory.Exists(_path))
				Directory.CreateDirectory(_path);
		}

		/// <summary>Deletes the folder with everything in it, if it is there.</summary>
		public static void DeleteDirectory(string _path)
		{
			if (Directory.Exists(_path))
				Directory.Delete(_path, true);
		}

		/// <summary>The file's bytes; null with the reason in _errMsg when it is larger than _maxBytes or cannot be read.</summary>
		public static byte[] ReadFileAllBytes(string _path, out string _errMsg, long _maxBytes)
		{
			_errMsg = string.Empty;
			try
			{
				FileInfo fi = new FileInfo(_path);
				if (!fi.Exists)
				{
					_errMsg = Resources.MSG_FILE_NOT_FOUND + " : " + _path;
					return null;
				}
				if (_maxBytes > 0 && fi.Length > _maxBytes)
				{
					_errMsg = string.Format("{0} : {1:#,0} KB > {2:#,0} KB", Resources.MSG_FILE_SIZE_OVER, (fi.Length + 1023) / 1024, _maxBytes / 1024);
					return null;
				}
				return File.ReadAllBytes(_path);
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
			{
				_errMsg = Resources.MSG_FILE_READ_FAIL + " : " + ex.Message;
				return null;
			}
		}
	}
}
