/*
 * Maps an integer result code to a fixed message, mostly in Korean, so callers can show or log
 * text instead of a bare number; it keeps no state and uses none of the other classes here.
 */
namespace J3Main.BaseClasses.BestPos
{
	public class BestPayErrorCode
	{
		/// <summary>
		/// Returns a message for every int input and never throws or returns null. 0 gives the
		/// normal-result text, each listed negative code gives its own text, and any other value
		/// falls through to the default, so a positive code such as 5 also gets the fallback.
		/// </summary>
		public static string GetReturnMessage(int errorCode)
		{
			switch (errorCode)
			{
				case 0: return "정상";
				case -1: return "디바이스 미지원";
				case -2: return "중복 요청(REST API 전용)";
				case -101: return "소켓 암호화 에러";
				case -110: return "부가 필드 개수 오류";
				case -201: return "소켓 초기화 실패";
				case -202: return "소켓 생성 실패";
				case -203: return "소켓 Connect TimeOver 설정 실패";
				case -204: return "소켓 연결 실패";
				case -205: return "소켓 전송 실패";
				case -206: return "소켓 수신 실패(길이 데이터)";
				case -207: return "소켓 수신 실패(본문 데이터)";
				case -208: return "소켓 복원화 실패";
				case -209: return "소켓 ACK 전송 실패";
				case -210: return "소켓 오류";
				case -211: return "소켓 Eot 수신 실패";
				case -212: return "소켓 서버 연결이 종료 되었습니다.";
				case -213: return "소켓 TimeOver";
				case -214: return "소켓 연결 종료";
				case -215: return "망 취소 성공";
				// -216 and -510 return identical text, so a message cannot be mapped back to one
				// code; compare codes, not messages.
				case -216: return "망 취소 실패";
				case -217: return "Socket Error";
				case -220: return "접속 오류";
				case -230: return "송신 오류";
				case -240: return "수신 오류";
				case -310: return "Sign Pad 연결 오류";
				case -320: return "Sgn Pod 사용자 취소";
				case -330: return "Sgn Pod 전자 서명";
				case -340: return "사인 이미지가 생성 오류";
				case -350: return "sign data 오류";
				case -360: return "Sign Image 오류";
				case -370: return "IC DATA data 오류";
				case -380: return "패드 키다운로드 실패";
				case -410: return "영수증 발행 오류";
				case -510: return "망 취소 실패";
				case -520: return "망 취소 성공, 재 승인을 해야 함";
				case -610: return "시리얼 통신 오류(LRC)";
				case -611: return "시리얼 포트 에러(PC)";
				case -612: return "시리얼 포트 채널적인 에러(PC)";
				case -613: return "시리얼 통신 에러BASE64";
				case -614: return "시리얼 종료 에러";
				case -620: return "VTR 응답 시간 초과";
				case -630: return "VTR 응답 오류";
				case -640: return "2nd Generate 오류";
				case -650: return "복수 계좌리스트 획득 오류";
				case -660: return "IC 정보 획득 실패";
				case -670: return "초기화 실패";
				case -680: return "무결성 검사 실패";
				case -690: return "무결성 확인 요망";
				case -700: return "VTR 네트 워크 오류";
				case -710: return "VTR 기타 오류";
				case -720: return "카드 제거 요청";
				case -730: return "TOKEN 생성 오류";
				case -740: return "IC 칩 손상(인식 불량)";
				case -750: return "IC 우선 거래 요청";
				case -810: return "(Van Device) PIN 입력 필요";
				case -811: return "(Van Device) 비 정상적인 Fall back Case";
				case -812: return "(Van Device) 카드에 Application 없음";
				case -813: return "(Van Device) Command ID 없음";
				case -814: return "(Van Device) 입력 데이터 불량";
				case -815: return "(Van Device) 복수 카드 선택";
				case -816: return "(Van Device) 장비 이상";
				case -817: return "(Van Device) IC 카드 제거 요망";
				case -818: return "(Van Device) 키 교환 필요";
				case -819: return "(Van Device) 암호화 PIN 처리 실패";
				case -820: return "(Van Device) 알수없는 오류";
				case -880: return "핀 요청 카드(은련 카드)";
				case -890: return "BIN 길이 세팅 오류";
				case -999: return "소켓 기타 오류";
				// Unlisted codes end here, including gaps inside the listed ranges such as -218 or
				// -615.
				default: return "Unknown error code";
			}
		}
	}
}
