using System.Windows;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
    }
}
