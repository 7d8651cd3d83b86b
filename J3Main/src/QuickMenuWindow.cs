// 빠른 메뉴: 로그인 뒤 왼쪽 메뉴 옆에 뜨는 자주 쓰는 화면 바로가기 (MainWindow.MdiChildren: 한국어 화면이고
// 설정 "빠른메뉴 생략"(Settings.QuickMenuSkip)이 꺼져 있을 때 new QuickMenuWindow(왼쪽메뉴폭 - 10, 창높이 - 255).Show()).
// 단추는 시작 화면 설정(PrefPanel_06_PC)이 고르는 화면들이고, MainWindow.MenuClickByName으로 그 메뉴를 누른다
// (권한으로 숨은 메뉴는 아무 일도 하지 않는다).
using System.Windows;
using System.Windows.Controls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// Shows a small tool window of shortcut buttons, one per entry in a fixed table of menu names
    /// and resource keys. Each button passes its menu name to the main window's MenuClickByName.
    /// Closing the window saves the skip setting, but only when the check box is ticked.
    /// </summary>
    public class QuickMenuWindow : Window
    {
        /// <summary>
        /// Read only in the Closed handler, so its state at the moment of closing decides whether
        /// the skip setting is saved.
        /// </summary>
        private readonly CheckBox chkSkip;

        /// <summary>(메뉴 이름, 제목): 시작 화면 설정과 같은 화면들.</summary>
        private static readonly string[][] Menus =
        {
            new[] { "mnuSaleSave", "Str03554" },     // 매출장부
            new[] { "mnuSaleManage", "Str03556" },   // 매출현황
            new[] { "mnuBuySave", "Str03537" },      // 매입장부
            new[] { "mnuBuyManage", "Str03534" },    // 매입현황
            new[] { "mnuRecvSave", "Str00744" },     // 수금장부
            new[] { "mnuPaySave", "Str00749" },      // 지급장부
            new[] { "mnuSaleOrderSave", "Str03574" },// 주문장부
            new[] { "mnuBuyOrderSave", "Str03582" }, // 발주장부
            new[] { "mnuProdManage", "Str03522" },   // 상품관리
            new[] { "mnuDailySumReport", "Str00676" },// 일계표
        };

        public QuickMenuWindow(double _width, double _height)
        {
            Title = "빠른 메뉴";
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            // Sizes of 100 or less fall back to fixed defaults: a width of 90 becomes 200, and a
            // height of 60 becomes 400.
            Width = _width > 100 ? _width : 200;
            Height = _height > 100 ? _height : 400;

            Window main = Application.Current?.MainWindow;
            // The comparison with this keeps the window from becoming its own owner, which WPF
            // does not allow. With no main window the default placement is kept.
            if (main != null && main != this)
            {
                Owner = main;
                WindowStartupLocation = WindowStartupLocation.Manual;
                // Manual placement puts the window 5 units right of and 250 units below the main
                // window's top-left corner, so the constructor arguments only set its size.
                Left = main.Left + 5;
                Top = main.Top + 250;
            }

            var panel = new StackPanel { Margin = new Thickness(6) };
            foreach (string[] menu in Menus)
            {
                string menuName = menu[0];
                // The caption is looked up in the resource table. When the key has no entry, the
                // menu name itself is shown.
                var button = new Button
                {
                    Content = J3Main.Properties.Resources.ResourceManager.GetString(menu[1]) ?? menuName,
                    Margin = new Thickness(0, 2, 0, 2),
                    Height = 30,
                };
                // menuName is declared inside the loop, so each lambda captures its own value and
                // each button opens its own menu.
                button.Click += (s, e) => OpenMenu(menuName);
                panel.Children.Add(button);
            }
            chkSkip = new CheckBox { Content = "다음부터 보지 않기", Margin = new Thickness(0, 10, 0, 2) };
            panel.Children.Add(chkSkip);
            // IsCancel lets Escape close the window the same way as this button.
            var btnClose = new Button { Content = "닫기", Margin = new Thickness(0, 2, 0, 2), Height = 26, IsCancel = true };
            btnClose.Click += (s, e) => Close();
            panel.Children.Add(btnClose);
            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

            Closed += (s, e) =>
            {
                // Ticking the box only ever sets the setting to true. Leaving it unticked does not
                // clear an earlier true value.
                if (chkSkip.IsChecked == true)
                {
                    Settings.Default.QuickMenuSkip = true;
                    Settings.Default.Save();
                }
            };
        }

        /// <summary>
        /// If the application's main window is not a MainWindow, the null-conditional call does
        /// nothing.
        /// </summary>
        private void OpenMenu(string _menuName)
        {
            (Application.Current.MainWindow as MainWindow)?.MenuClickByName(_menuName);
        }
    }
}
