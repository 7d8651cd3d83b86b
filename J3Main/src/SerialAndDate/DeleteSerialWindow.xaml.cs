/*
 * Code-behind for a WPF window that builds its XAML layout in the constructor and holds handlers
 * for window loading and closing, three buttons, key presses in the serial and quantity boxes, and
 * selection changes in a DevExpress grid.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
namespace J3Main.SerialAndDate
{
    /// <summary>
    /// DeleteSerialWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DeleteSerialWindow : Window
    {
        public DeleteSerialWindow()
        {
            // This must run before any named control is used, since it creates them from the XAML
            // and connects these handlers.
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
        }

        private void txtSerial_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnQ_Click(object sender, RoutedEventArgs e)
        {
        }

        private void txtQty_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
        }
    }
}
