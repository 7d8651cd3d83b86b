// 마이렛츠 주문담기 (MainWindow.7 mnuBrameZaMlzOrdManageUC_Click, 향천 — Marsa/Brameza 고객의 코드): 마이렛츠 쇼핑몰의 주문을
// 받아 담는 화면. 마이렛츠는 바깥 서비스이고 이 프로그램의 소스에는 그 연동(주소, 요청, 표)이 없으므로 다시 만들지 않는다:
// 화면은 연동을 쓸 수 없다고 알리고 닫기만 한다.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public class BrameZaMlzOrdManageUC : MdiChildCommon
    {
        public BrameZaMlzOrdManageUC()
        {
            Title = "마이렛츠 주문담기";
            var btnClose = new Button { Content = "닫기", Width = 80, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left };
            btnClose.Click += (s, e) => Close();
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(btnClose);
            panel.Children.Add(new TextBlock { Margin = new Thickness(2, 8, 2, 2), TextWrapping = TextWrapping.Wrap, Text = "마이렛츠 주문 연동을 사용할 수 없습니다." });
            Content = panel;
        }
    }
}
