using System.IO;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 네트워크(서버) DB 경로. Written from its caller (DataClearWindow's mdb backup); the first commit has no file of it.
    /// The server's program folder is Settings.DB_NetworkPath (chosen in NetWorkMsgWindow); its DB files sit in DBS,
    /// as the local ones sit in the program's own DBS folder.
    /// </summary>
    public static class modNetWork
    {
        /// <summary>
        /// 서버 DB 폴더. _bResult는 그 폴더에 닿을 수 있으면 true.
        /// </summary>
        public static string GetServerDBPath(out bool _bResult)
        {
            string sPath = Path.Combine(Properties.Settings.Default.DB_NetworkPath ?? string.Empty, "DBS");
            _bResult = Directory.Exists(sPath);
            return sPath;
        }
    }
}
