// TX400 글꼴 안내: 바코드 인쇄 설정(BarCodePrintSetupWindow)에서 프린터가 TX400일 때 보이는 "?" 단추(btnFontInfo)가 연다.
// TX400은 PC 글꼴 대신 프린터에 든 글꼴을 영문자(a~g, 설정 "바코드인쇄_폰트설정_TX400", 기본 b)로 고른다.
// 이 창은 그 고르는 법을 알려 준다; 글자별 크기·모양은 프린터의 명령어 설명서에 있고 이 프로그램의 자료에는 없어서 적지 않는다.
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public class TX400FontInfoWindow : Window
    {
        /// <summary>설정 창의 TX400 글꼴 목록과 같은 글자들.</summary>
        private static readonly string[] FontLetters = { "a", "b", "c", "d", "e", "f", "g" };

        public TX400FontInfoWindow()
        {
            Title = "TX400 글꼴 안내";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 380 };
            panel.Children.Add(new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                Text = "TX400 프린터는 PC에 설치된 글꼴이 아니라 프린터에 내장된 글꼴로 인쇄합니다.\n"
                     + "각 항목의 글꼴 칸에서 내장 글꼴을 영문자로 고릅니다: " + string.Join(", ", FontLetters) + " (기본 b).\n"
                     + "가로·세로 크기 칸은 고른 글꼴을 몇 배로 키울지 정합니다.\n"
                     + "글자별 크기와 모양은 프린터의 명령어 설명서를 보십시오.",
            });
            var btnOk = new Button { Content = "확인", Width = 80, Height = 26, Margin = new Thickness(0, 10, 0, 0), IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            btnOk.Click += (s, e) => Close();
            panel.Children.Add(btnOk);
            Content = panel;
        }
    }
}
