// 등록 정보: 도움말 메뉴의 "기본 등록"(RegMode.BASIC), "네트워크 등록"(NETWORK), "PDA 등록"(PDA)이 연다 (MainWindow.AccountingToolMenus).
// 등록 내용(등록 ID, 상호, 만료일, 네트워크 사용자 수, PDA 수)은 로그인 때 등록 서버에서 받아 GVar.License와
// 회사 옵션(ulimit: 네트워크 허용 접속 수)에 들어 있다. 이 창은 그 내용을 보여 준다; 새 등록·추가 구매는 등록 서버(구매처)의
// 일이라 이 프로그램에서 하지 않는다. 확인으로 닫으면 true — 네트워크 등록 뒤 허용 접속 수가 2 이상이면 부른 쪽이
// 네트워크 설정(ToolNtSetupWindow)을 연다.
using System.Windows;
using J3Main.DbObject;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// Read-only view: it builds its rows from GVar.License and GVar.ConfigDB once in the
    /// constructor and writes nothing back.
    /// </summary>
    public class RegManageWindow : Window
    {
        public enum RegMode
        {
            BASIC = 0,
            NETWORK = 1,
            PDA = 2,
        }

        private readonly RegMode m_mode;

        public RegManageWindow(RegMode _mode)
        {
            m_mode = _mode;
            // The window sizes to its content and cannot be resized, so the fixed 240-wide value
            // column sets its width.
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            // Any mode other than NETWORK or PDA gets the basic title, matching the default branch
            // in BuildView.
            switch (_mode)
            {
                case RegMode.NETWORK: Title = "네트워크 등록"; break;
                case RegMode.PDA: Title = "PDA 등록"; break;
                default: Title = "기본 등록"; break;
            }
            BuildView();
        }

        private void BuildView()
        {
            var grid = new Grid { Margin = new Thickness(12) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(240) });

            // The license may be null; then the ID and name are blank, the counts show 0, the
            // expiry is blank and demo reads 아니오.
            LicenseInfo license = GVar.License;
            AddRow(grid, "등록 ID", license?.RegisterID ?? string.Empty);
            AddRow(grid, "등록 상호", license?.RegisterName ?? string.Empty);
            switch (m_mode)
            {
                case RegMode.NETWORK:
                    AddRow(grid, "구매 사용자 수", license == null ? "0" : license.UserLicenseNum.ToString());
                    // When ulimit has not been set, the allowed connection count shows 1.
                    AddRow(grid, "허용 접속 수", GVar.ConfigDB.GetValue("ulimit", "1"));
                    break;
                case RegMode.PDA:
                    AddRow(grid, "PDA 구매 수", license == null ? "0" : license.PdaLicenseNum.ToString());
                    break;
                default:
                    AddRow(grid, "사용 기한", license == null ? string.Empty : license.ExpirationDate.ToString("yyyy-MM-dd"));
                    AddRow(grid, "데모 사용", license != null && license.IsDemoUser ? "예" : "아니오");
                    break;
            }
            // A note row with an empty label, placed after the mode-specific rows.
            AddRow(grid, string.Empty, "등록과 추가 구매는 구매처(등록 서버)에서 합니다.");

            var btnOk = new Button { Content = "확인", Width = 80, Height = 26, Margin = new Thickness(0, 10, 0, 0), IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            // Only this button returns true; closing the window any other way makes ShowDialog
            // return false.
            btnOk.Click += (s, e) => DialogResult = true;
            // Never shown; it exists only to carry IsCancel.
            var btnCancel = new Button { IsCancel = true, Visibility = Visibility.Collapsed };
            // The row index is read before the new row definition is added, so the button lands in
            // a fresh row below the last row AddRow made.
            Grid.SetRow(btnOk, grid.RowDefinitions.Count);
            Grid.SetColumn(btnOk, 1);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(btnOk);
            grid.Children.Add(btnCancel);
            Content = grid;
        }

        private static void AddRow(Grid _grid, string _label, string _value)
        {
            // Each call appends one auto-height row and fills both columns, so rows appear in call
            // order.
            int row = _grid.RowDefinitions.Count;
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var label = new TextBlock { Text = _label, Margin = new Thickness(0, 3, 10, 3), VerticalAlignment = VerticalAlignment.Center };
            var value = new TextBlock { Text = _value, Margin = new Thickness(0, 3, 0, 3), TextWrapping = TextWrapping.Wrap };
            Grid.SetRow(label, row);
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            _grid.Children.Add(label);
            _grid.Children.Add(value);
        }
    }
}
