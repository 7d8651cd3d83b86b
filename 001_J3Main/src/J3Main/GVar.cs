using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// RestoreJego3's globals: the server addresses its restore uses. They come from
    /// server_address_setting.json beside the program, as J3Main reads them, else the built-in ones.
    /// </summary>
    static class GVar
    {
        public static ServerDataInfo ServerData = ServerAddressUtil.LoadServerData() ?? new ServerDataInfo();

        /// <summary>
        /// Member login server (web_membinfo.php): the "MDB_정품확인_2차" host, as J3Main's NetUtil uses it.
        /// </summary>
        public static string WAS_RALNETIA_URL
        {
            get
            {
                ServerInfo si = ServerData.GetServerByName("MDB_정품확인_2차");
                return (si != null && !string.IsNullOrEmpty(si.host) ? si.host : "203.0.113.12") + "/was_login";
            }
        }
    }
}
