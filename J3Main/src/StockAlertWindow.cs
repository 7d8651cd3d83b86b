// 재고 알림 창: 재고가 바뀐 뒤 StockCurrentTable.StockAlert(적정재고 범위 밖 / 음수재고)와
// RenlevikStdCdInfoUDITable.StockAlert(의료기기 재고 없음)가 띄운다. 글은 부르는 쪽이 만들어 alertMsg에 넣고,
// 종류(alert)는 그쪽의 번호 그대로다: 1 memo(적정재고 범위), 2 caution(음수재고), 3 alert(재고 없음).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace J3Main
{
    public class StockAlertWindow : Window
    {
        /// <summary>알림 종류 (부르는 쪽의 "1.memo 2.caution 3.alert").</summary>
        public enum AlertType { memo = 1, caution = 2, alert = 3 }

        public string alertMsg;
        public AlertType alert = AlertType.memo;

        private readonly TextBlock txtMsg;
        private readonly Border brdTitle;
        private readonly TextBlock txtTitle;

        public StockAlertWindow()
        {
            Title = "재고 알림";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
            ShowInTaskbar = false;

            var panel = new StackPanel { MinWidth = 320, MaxWidth = 480 };
            txtTitle = new TextBlock { FontWeight = FontWeights.Bold, Foreground = Brushes.White, Margin = new Thickness(10, 6, 10, 6) };
            brdTitle = new Border { Child = txtTitle };
            panel.Children.Add(brdTitle);
            txtMsg = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12) };
            panel.Children.Add(txtMsg);
            var btnOk = new Button { Content = "확인", Width = 80, Height = 26, Margin = new Thickness(0, 0, 12, 12), IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            btnOk.Click += (s, e) => Close();
            panel.Children.Add(btnOk);
            Content = panel;

            Loaded += (s, e) => ShowAlert();
        }

        /// <summary>필드에 넣은 글과 종류를 보인다 (부르는 쪽은 만든 뒤 필드를 채우고 ShowDialog 한다).</summary>
        private void ShowAlert()
        {
            txtMsg.Text = alertMsg ?? string.Empty;
            switch (alert)
            {
                case AlertType.caution: txtTitle.Text = "주의: 재고가 음수입니다"; brdTitle.Background = Brushes.DarkOrange; break;
                case AlertType.alert: txtTitle.Text = "경고: 재고가 없습니다"; brdTitle.Background = Brushes.Firebrick; break;
                default: txtTitle.Text = "알림: 적정재고 범위를 벗어났습니다"; brdTitle.Background = Brushes.SteelBlue; break;
            }
        }
    }
}
