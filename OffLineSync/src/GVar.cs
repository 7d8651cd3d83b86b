// GVar of the offline sync program: the globals that App, GMod, OffLineSync and AppDbPatch of this part use.
using MjLib.DB;

namespace J3Main
{
    internal static class GVar
    {
        static GVar()
        {
            CRYPT_KEY = "<CRYPT_KEY>";
            AppVer = typeof(GVar).Assembly.GetName().Version.ToString();
            OffLineSyncSetInfo = new OffLineSyncSet();
        }

        static public readonly string CRYPT_KEY;

        public static Database Db { get; set; }
        public static string AppVer { get; set; }
        public static string DbVer { get; set; }

        public static DbObject.LoginUserInfo LoginUser { get; set; }

        //오늘 동기화 횟수, 이번 실행의 동기화 횟수
        public static int SyncCount { get; set; }
        public static int SyncThisCount { get; set; }

        //실행 인자로 받은 동기화 설정
        public static OffLineSyncSet OffLineSyncSetInfo { get; private set; }

        public class OffLineSyncSet
        {
            public bool AllDataYn { get; set; }         //전체자료
            public bool CurrntStockEx { get; set; }     //현재고제외
            public string UserSettings { get; set; }    //J3Main 사용자 설정 파일 경로
        }

        public static class MyPC
        {
            public static string MyComputerName { get; private set; }

            static MyPC()
            {
                MyComputerName = MjLib.MyPC.GetMyComputerName();
            }
        }
    }
}
