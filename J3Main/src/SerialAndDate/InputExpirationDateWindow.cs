// 유통기한 입력: 매입 전표(SaleSaveUC, SaleSaveUC2, SaleOrderSaveUC)가 시리얼 대신 유통기한을 받을 때(type 1) 연다.
// 유통기한은 시리얼과 같은 표(serial_m/serial_d, type 1)에 한 개씩 기록되고, 부른 쪽은 m_ListSerial을 행의 expiration_date로
// 요약한다 — 그래서 이 창은 시리얼 입력 창(InputSerialWindow: 같은 속성, type으로 고르는 조회와 저장)을 그대로 쓰고 제목만 바꾼다.
// 유통기한은 날짜 글자(예: 2025-12-31)로 적는다.
namespace J3Main.SerialAndDate
{
    public class InputExpirationDateWindow : InputSerialWindow
    {
        public InputExpirationDateWindow()
        {
            Title = "유통기한 입력";
            type = 1;
        }
    }
}
