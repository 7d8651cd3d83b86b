using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// RestoreJego3's globals: the key and server addresses its restore uses. The addresses come from
    /// server_address_setting.json beside the program, as J3Main reads them, else the built-in ones.
    /// </summary>
    static class GVar
    {
        public static readonly string CRYPT_KEY = "<CRYPT_KEY>";

        public static ServerDataInfo ServerData = ServerAddressUtil.LoadServerData() ?? new ServerDataInfo();

        // As J3Main's GVar.UpdateServerURL: the entry of the same name, else the placeholder (NetUtil
        // compares the URL it is given with these).
        public static string WAS_MJSOFT_URL { get { return ServerHost("WAS_MJSOFT_URL", "<WAS_MJSOFT_URL>"); } }
        public static string WAS_TEST_MJSOFT_URL { get { return ServerHost("WAS_TEST_MJSOFT_URL", "<WAS_TEST_MJSOFT_URL>"); } }
        public static string MWAS_MJSOFT_URL { get { return ServerHost("MWAS_MJSOFT_URL", "<MWAS_MJSOFT_URL>"); } }

        /// <summary>
        /// Member login server (LoginWebWindow posts web_membinfo.php here): as J3Main's GVar, the
        /// "WAS_RALNETIA_URL" entry of server_address_setting.json, else the placeholder.
        /// </summary>
        public static string WAS_RALNETIA_URL { get { return ServerHost("WAS_RALNETIA_URL", "<WAS_RALNETIA_URL>"); } }

        private static string ServerHost(string _name, string _current)
        {
            ServerInfo si = ServerData == null ? null : ServerData.GetServerByName(_name);
            return (si != null && string.IsNullOrEmpty(si.host) == false) ? si.host : _current;
        }
    }
}
