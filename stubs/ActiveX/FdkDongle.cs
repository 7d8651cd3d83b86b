// Stand-in for the FDK (KCP) card terminal library that ModVan.FDK_Auth and the receipt printer's cash drawer call
// as ModFDK_Dongle: the terminal is a device that is not rebuilt, so none is ever connected. A request handle is
// given out and takes the named inputs, but every Execute answers "not connected" (a non-zero code whose text
// FDK_OutContent gives), so FDK_Auth reports the error and never an approval.
using System.Collections.Generic;

namespace J3Main.BaseClasses
{
    public static class ModFDK_Dongle
    {
        /// <summary>단말기 미연결 응답 코드</summary>
        public const int FDK_NOT_CONNECTED = -1;

        private static int m_iLastProcID = 0;
        private static readonly HashSet<int> m_openProcs = new HashSet<int>();

        /// <summary>요청 처리 핸들을 만든다.</summary>
        public static int FDK_Creat()
        {
            lock (m_openProcs)
            {
                m_openProcs.Add(++m_iLastProcID);
                return m_iLastProcID;
            }
        }

        /// <summary>이름 붙은 입력값을 넣는다 (단말기가 없으니 보낼 곳도 없다).</summary>
        public static int FDK_Input(int _iProcID, string _sName, string _sValue)
        {
            return FDK_NOT_CONNECTED;
        }

        /// <summary>요청을 실행한다: 단말기가 연결되어 있지 않다.</summary>
        public static int FDK_Execute(int _iProcID, string _sCommand)
        {
            return FDK_NOT_CONNECTED;
        }

        /// <summary>실패 코드의 설명</summary>
        public static string FDK_OutContent(int _iProcID, int _iRet)
        {
            return _iRet == FDK_NOT_CONNECTED ? "FDK 카드 단말기가 연결되어 있지 않습니다." : "FDK 오류 (" + _iRet + ")";
        }

        /// <summary>실행 결과의 이름 붙은 출력값: 실행된 요청이 없으니 비어 있다.</summary>
        public static string FDK_OutputSimple(int _iProcID, string _sName)
        {
            return string.Empty;
        }

        /// <summary>요청 처리 핸들을 없앤다.</summary>
        public static void FDK_Destroy(int _iProcID)
        {
            lock (m_openProcs)
                m_openProcs.Remove(_iProcID);
        }

        /// <summary>단말기에 연결된 금전통을 연다: 단말기가 연결되어 있지 않다.</summary>
        public static int FDK_CashBoxOpen()
        {
            return FDK_NOT_CONNECTED;
        }
    }
}
