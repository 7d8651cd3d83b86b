// MjLib.LogFile: a text log; each line is written with its time, the file's folder made as needed.
using System;
using System.IO;
using System.Text;

namespace MjLib
{
	public class LogFile
	{
		readonly object m_lock = new object();

		public LogFile(string _filePath)
		{
			FilePath = _filePath;
		}

		public string FilePath { get; private set; }

		/// <summary>"[yyyy-MM-dd HH:mm:ss] text" added to the file.</summary>
		public void WriteLine(string _text)
		{
			string line = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}{2}", DateTime.Now, _text, Environment.NewLine);
			lock (m_lock)
			{
				string dir = Path.GetDirectoryName(FilePath);
				if (!string.IsNullOrEmpty(dir))
					Directory.CreateDirectory(dir);
				File.AppendAllText(FilePath, line, Encoding.UTF8);
			}
		}

		/// <summary>The line goes to the file and to the console.</summary>
		public void WriteLineConsole(string _text)
		{
			Console.WriteLine("[{0:yyyy-MM-dd HH:mm:ss}] {1}", DateTime.Now, _text);
			WriteLine(_text);
		}
	}
}
