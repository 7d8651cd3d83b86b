// BankBookAccountsLinkManageWindow: 통장 입출금의 의뢰인/수취인 이름과 거래처의 연결(link) 관리 — BankAccountLinkUC의
// "이름-거래처 매칭" 버튼이 연다. 목록·추가·수정·삭제는 찾기창(BankBookAccountsLinkFindWindow)과 같고, 고르기만 없다.
// 권한은 이 창의 이름으로 본다(찾기창이 GetType().Name으로 보고, 저장창도 이 이름으로 본다).
using System.Windows;

namespace J3Main
{
    public class BankBookAccountsLinkManageWindow : BankBookAccountsLinkFindWindow
    {
        public BankBookAccountsLinkManageWindow()
        {
            Title = "계좌 연결 관리";
            btnSelect.Visibility = Visibility.Collapsed;
        }
    }
}
