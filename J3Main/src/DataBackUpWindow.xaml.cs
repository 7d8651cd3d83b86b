// DataBackUpWindow: 전자자료 수시백업 (메뉴, 종료 전 백업 안내). 하드디스크 백업을 DBBackup으로 실행한다 — 자료 폴더와
// 백업 폴더를 정해 백업 창(DataLCBackUpWindow)을 연다. 백업을 마치면 true.
using System.Windows;

namespace J3Main
{
    public partial class DataBackUpWindow : Window
    {
        public DataBackUpWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DialogResult = new DBBackup().ExecBackup(RetunBackupType.HARDBACKUP);
        }
    }
}
