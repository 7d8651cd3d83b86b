using J3Main.Modules;
using MjWpfControls;
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// 전자세금계산서v3 - 인터넷라이브러리 도움말
    /// </summary>
    public partial class ETaxV3HelpWindow : Window
    {
        /// <summary>
        /// ETaxV3HelpWindow 생성자
        /// </summary>
        /// <param name="_url"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        /// <param name="_title"></param>
        public ETaxV3HelpWindow(string _url, double _width, double _height, string _title)
        {
            InitializeComponent();

            this.Title = _title;
            // The size goes on the browser, not the window, because SizeToContent makes the window
            // fit around it.
            this.wb1.Width = _width;
            this.wb1.Height = _height;
            // Navigation starts in the constructor, before the window is shown.
            this.wb1.Navigate(_url);
        }
    }
}
