// 시리얼 입력 (시리얼 재고관리 안 함): 회사 설정 "시리얼_재고관리"가 0일 때 매출 전표(SaleSaveUC2.SerialUpdate)가 연다.
// 재고에서 고르는 OutputSerialWindow 대신 시리얼을 그 전표 행에 직접 적는다 — 시리얼 입력 창(InputSerialWindow)과 같은 일이라
// 그것을 그대로 쓰고, 부른 쪽이 넘기는 스캔한 글자(inputText)를 일괄입력 칸에 넣어 둔다.
// ocode는 부른 쪽이 고른 사업장이다; 기록은 InputSerialWindow처럼 로그인 사업장으로 한다.
using System.Windows;

namespace J3Main.SerialAndDate
{
    public class InputSerialWindow_nos : InputSerialWindow
    {
        /// <summary>전표의 사업장 (부른 쪽이 넘긴다).</summary>
        public int ocode { get; set; }

        /// <summary>부르기 전에 스캔·입력한 시리얼: 일괄입력 칸에 미리 넣는다.</summary>
        public string inputText { get; set; }

        public InputSerialWindow_nos()
        {
            Title = "시리얼 입력";
            Loaded += (s, e) =>
            {
                if (!string.IsNullOrEmpty(inputText))
                {
                    txtSerial.Text = inputText;
                }
            };
        }
    }
}
