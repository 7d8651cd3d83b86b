// CIDWriteLog: the log of the caller-ID (CID) link, one file a day under Log\CID\Client (0) or
// Log\CID\Server (1) of the current folder; written from its callers (CIDClient, CIDServer).
using System;
using System.IO;
using MjLib;

namespace J3Main.Modules
{
	public class CIDWriteLog
	{
		private readonly string m_folder;
		private LogFile m_log;

		/// <param name="_kind">0: 클라이언트, 1: 서버</param>
		public CIDWriteLog(int _kind)
		{
			m_folder = Path.Combine(Environment.CurrentDirectory, "Log", "CID", _kind == 0 ? "Client" : "Server");
			ReStart();
		}

		/// <summary>
		/// 오늘 날짜의 로그 파일로 다시 연다.
		/// </summary>
		public void ReStart()
		{
			FileDir.CreateDirectoryIfNotExist(m_folder);
			m_log = new LogFile(Path.Combine(m_folder, DateTime.Today.ToString("yyyyMMdd") + ".log"));
		}

		public void End()
		{
			m_log = null;
		}

		public void WriteSocketLog(string _tag, string _data)
		{
			Write(_tag + " " + _data);
		}

		public void WriteConnLog(string _tag, string _message)
		{
			Write(_tag + " " + _message);
		}

		public void WriteExceptionLog(Exception _ex, string _tag)
		{
			Write(_tag + " " + _ex.Message);
		}

		private void Write(string _text)
		{
			if (m_log != null)
				m_log.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + _text);
		}
	}
}
