using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MjWpfControls;
namespace J3Main.SerialAndDate
{
    /// <summary>
    /// InputSerialOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InputSerialOptionWindow : Window
    {
        /// <summary>
        /// Public results read by the caller only after ShowDialog returns true; they keep their
        /// old values when the dialog is cancelled.
        /// </summary>
        public string mStartCode = "";
        public int mLenght = 0;
        public int mStartNumber = 0;
        public InputSerialOptionWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Every field is checked before deciding, so one empty box does not stop later ones from
        /// being read. A non-numeric digit count or start number is treated like an empty box
        /// and shows the message.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            bool rtn = true;
            int count, startNum;
            if (!string.IsNullOrEmpty(this.txtStartCode.Text))
            {
                mStartCode = this.txtStartCode.Text;
            }
            else
            {
                rtn = false;
            }
            if (!string.IsNullOrEmpty(this.txtCount.Text) && int.TryParse(this.txtCount.Text, out count))
            {
                mLenght = count;
            }
            else
            {
                rtn = false;
            }
            if (!string.IsNullOrEmpty(this.txtStartNum.Text) && int.TryParse(this.txtStartNum.Text, out startNum))
            {
                mStartNumber = startNum;
            }
            else
            {
                rtn = false;
            }

            if (rtn)
            {
                // Setting DialogResult closes the window and makes ShowDialog return true.
                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show("입력한 것 중 잘 못된 것이 있는지 확인해주세요.");
            }
        }
    }
}
