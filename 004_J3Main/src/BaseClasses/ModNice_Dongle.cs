namespace J3Main.BaseClasses
{
    /// <summary>
    /// NICE 카드 단말기(니스본) 동글 모듈. Device stand-in: the NICE agent program and its card terminal are
    /// a device/outside program that is not rebuilt, so none is running here and RESTART answers that it
    /// could not restart it (false); no payment is ever approved through it.
    /// </summary>
    public static class ModNice_Dongle
    {
        /// <summary>NICE 단말기 프로그램이 없을 때의 안내</summary>
        public const string NOT_AVAILABLE = "NICE 카드 단말기 프로그램을 사용할 수 없습니다.";

        /// <summary>니스본을 다시 구동한다 (처음 구동 때의 6074 오류를 피하려고): 구동할 프로그램이 없다.</summary>
        public static bool RESTART()
        {
            GVar.Db.MsgLogWrite("#[VAN] " + NOT_AVAILABLE);
            return false;
        }
    }
}
