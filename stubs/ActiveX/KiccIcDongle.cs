// Stand-in for the KICC IC reader agent that PosVanCommonWindow's KICC IC payment calls as ModKiccIc_Dongle (its
// reply is the JSON text ModVan.KICC_IC_RECVTEXT reads): the agent and its reader are outside and not rebuilt, so a
// request answers not connected and nothing is approved.
namespace J3Main.BaseClasses
{
    public static class ModKiccIc_Dongle
    {
        /// <summary>리더기(에이전트) 미연결 응답 코드</summary>
        public const int NOT_CONNECTED = -1;

        /// <summary>
        /// '^'로 나눈 요청전문을 보내고 JSON 응답을 _recvData에 받는다: 받은 길이, 0 이하면 받지 못했다.
        /// 연결된 리더기가 없다.
        /// </summary>
        public static int Request(string _sSendText, byte[] _recvData)
        {
            return NOT_CONNECTED;
        }
    }
}
