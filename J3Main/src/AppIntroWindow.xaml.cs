/*
 * Shows an intro image with a skip checkbox, or a data-backup notice instead when bDataBackupMode
 * is set. Window_Loaded swaps the image, resizes it and hides the checkbox in backup mode.
 * Otherwise Window_Closing saves the checkbox state to application settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using J3Main.Properties;
using Settings = J3Main.Properties.Settings;

namespace J3Main
{
    /// <summary>
    /// AppIntroWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AppIntroWindow : Window
    {
        /// <summary>
        /// The caller must set this before the window loads. Both handlers read it, and in backup
        /// mode the skip choice is neither shown nor saved.
        /// </summary>
        public Boolean bDataBackupMode = false;

        
        public AppIntroWindow()
        {
            InitializeComponent();
        }


        #region ====================   이벤트 함수들 ===================================

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (bDataBackupMode)
            {
                this.imgMain.Source = new BitmapImage(new Uri("/Images/데이터백업안내.png", UriKind.Relative));
                this.imgMain.Width = 700;
                this.imgMain.Height = 400;
                this.imgMain.Margin = new Thickness(0, -10, 0, -20);
                this.chkSkip.Visibility = Visibility.Hidden;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!bDataBackupMode)
            {
                // IsChecked is a nullable bool, so comparing it to true turns an indeterminate
                // null into false.
                Settings.Default.AppIntroSkip = this.chkSkip.IsChecked == true;
                Settings.Default.Save();
            }
        }

        #endregion
    }

}
