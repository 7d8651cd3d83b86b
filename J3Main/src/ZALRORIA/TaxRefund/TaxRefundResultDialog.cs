// 택스리펀 결과: POS가 택스리펀 단말의 응답을 받은 뒤 보여 준다 — 결제 합계(m_dTotalPrice), 환급액(m_dTotalReturnPrice),
// 취소 때 되돌려 줄 결제액(m_dReturnPrice, 0이면 보이지 않는다), 단말의 안내(m_sMessage, 예: 한도초과로 지류 발행).
// 확인 → true (부른 쪽이 환급액을 결제 화면에 적는다).
using System.Windows;
using System.Windows.Controls;

namespace J3Main.ZALRORIA.TaxRefund
{
    public class TaxRefundResultDialog : Window
    {
        public double m_dTotalPrice;
        public double m_dTotalReturnPrice;
        public double m_dReturnPrice;
        public string m_sMessage = string.Empty;

        public TaxRefundResultDialog()
        {
            Title = "택스리펀 결과";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            Window main = Application.Current?.MainWindow;
            if (main != null && main.IsVisible)
            {
                Owner = main;
            }
            // 값은 만든 뒤에 채워지므로 화면은 보여 줄 때 짠다.
            Loaded += (s, e) => BuildView();
        }

        private void BuildView()
        {
            var grid = new Grid { Margin = new Thickness(16) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(160) });
            AddRow(grid, "결제 합계", string.Format("{0:#,##0}", m_dTotalPrice));
            AddRow(grid, "환급액", string.Format("{0:#,##0}", m_dTotalReturnPrice));
            if (m_dReturnPrice != 0)
            {
                AddRow(grid, "반환 결제액", string.Format("{0:#,##0}", m_dReturnPrice));
            }
            if (!string.IsNullOrEmpty(m_sMessage))
            {
                int row = grid.RowDefinitions.Count;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var message = new TextBlock { Text = m_sMessage, TextWrapping = TextWrapping.Wrap, MaxWidth = 300, Margin = new Thickness(0, 8, 0, 0) };
                Grid.SetRow(message, row);
                Grid.SetColumnSpan(message, 2);
                grid.Children.Add(message);
            }
            var btnOk = new Button { Content = "확인", Width = 80, Height = 26, Margin = new Thickness(0, 12, 0, 0), IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
            btnOk.Click += (s, e) => DialogResult = true;
            Grid.SetRow(btnOk, grid.RowDefinitions.Count);
            Grid.SetColumn(btnOk, 1);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(btnOk);
            Content = grid;
        }

        private static void AddRow(Grid _grid, string _label, string _value)
        {
            int row = _grid.RowDefinitions.Count;
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var label = new TextBlock { Text = _label, FontSize = 14, Margin = new Thickness(0, 3, 12, 3) };
            var value = new TextBlock { Text = _value, FontSize = 14, FontWeight = FontWeights.Bold, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 3, 0, 3) };
            Grid.SetRow(label, row);
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            _grid.Children.Add(label);
            _grid.Children.Add(value);
        }
    }
}
