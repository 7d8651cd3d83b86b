// CustomersTelAddSaveWindow: 거래처 등록창(CustomersSaveWindow)의 추가 전화번호(전화2~4)를 고친다. 추가 이메일 창
// (CustomersEmailAddSaveWindow)처럼 저장 단추 없이, 닫을 때 입력한 번호를 등록창의 addTelNo에 돌려준다 (등록창이
// 거래처를 저장할 때 함께 저장된다).
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    public partial class CustomersTelAddSaveWindow : Window
    {
        private readonly CustomersSaveWindow parent;

        public CustomersTelAddSaveWindow(CustomersSaveWindow _parent)
        {
            InitializeComponent();
            parent = _parent;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtTelNo2.Text = parent.addTelNo.telNo2;
            txtTelNo3.Text = parent.addTelNo.telNo3;
            txtTelNo4.Text = parent.addTelNo.telNo4;
            txtTelNo2.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            parent.addTelNo.telNo2 = txtTelNo2.Text.Trim();
            parent.addTelNo.telNo3 = txtTelNo3.Text.Trim();
            parent.addTelNo.telNo4 = txtTelNo4.Text.Trim();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) { Close(); e.Handled = true; }
        }
    }
}
