// Stand-in for the tPay card terminal library that PosVanCommonWindow's tPay payment calls as ModTPay_Dongle: the
// terminal is a device that is not rebuilt, so a request answers not connected and nothing is approved.
namespace J3Main.BaseClasses
{
    public static class ModTPay_Dongle
    {
        /// <summary>단말기 미연결 응답 코드</summary>
        public const int NOT_CONNECTED = -1;

        /// <summary>
        /// 요청전문을 단말기에 보내고 응답전문을 _recvData에 받는다: 받은 길이, 0 이하면 받지 못했다.
        /// 연결된 단말기가 없다.
        /// </summary>
        public static int Request(string _sSendText, byte[] _recvData)
        {
            return NOT_CONNECTED;
        }
    }
}
