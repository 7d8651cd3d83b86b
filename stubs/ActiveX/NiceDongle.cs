// Stand-in for the NICE card terminal agent (니스본) as J3Main calls it through ModNice_Dongle: the agent program and
// its terminal are outside and not rebuilt, so none is running here. RESTART answers that it could not restart it,
// and a request (PosVanCommonWindow's NICE and NICE IC payments) answers not connected, so no payment is approved.
namespace J3Main.BaseClasses
{
    public static class ModNice_Dongle
    {
        /// <summary>단말기(에이전트) 미연결 응답 코드</summary>
        public const int NOT_CONNECTED = -1;

        /// <summary>니스본을 다시 구동한다 (처음 구동 때의 6074 오류를 피하려고): 구동할 프로그램이 없다.</summary>
        public static bool RESTART()
        {
            return false;
        }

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
