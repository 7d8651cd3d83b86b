/*
 * Shows a demo-expired dialog and reports the user's choice through m_iCheckType, which each
 * button sets before it closes the dialog with DialogResult true. On load the window centres
 * itself and swaps in culture-specific background and button images. Extending the demo moves the
 * stored use day back to 15 days before today, in both the config database and the user settings,
 * and counts each extension, with two allowed. A Shift+Ctrl+Alt right-click reveals a password box
 * that toggles the extend button, or shows the PC's MAC address in other dialog types.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data;

namespace J3Main{
    public partial class CheckDemoWinodw : System.Windows.Window{
        /// <summary>
        /// Set by the caller through the constructor; 0 lets the hidden gesture reveal the password
        /// box, and any other value shows the MAC address instead.
        /// </summary>
        int m_iDialogType = 0;
        public int m_iCheckType { get; set; }   // 0 : 정품등록  1 : 암실행 2 :데모기간연장

        /// <summary>
        /// ChangeCultureImage compares against this so images are reloaded only when the culture
        /// folder differs; if the folder is /Images/ itself, no brush or source is reassigned.
        /// </summary>
        private String m_imageRoot = "/Images/";

        public CheckDemoWinodw(int _iDialogType = 0){
            InitializeComponent();
            m_iCheckType = 0;
            m_iDialogType = _iDialogType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            J3Main.Modules.ControlsUtil.CenterWindowOnPrimaryScreen(this);

            this.ChangeCultureImage(J3Main.Properties.Settings.Default.Language);
        }

        private void ChangeCultureImage(string cultureName)
        {
            string imageFolder = GMod.GetCultureImagePath(cultureName);
            if (m_imageRoot == imageFolder) return;
            m_imageRoot = imageFolder;

            // background image	  
            this.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,," + imageFolder + "데모_사용기한종료.jpg")));

            // button images
            this.imgReg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageFolder + "데모_정품등록.png", UriKind.Relative));
        }

        private void btnReg_Click(object sender, RoutedEventArgs e){
            m_iCheckType = 0;
            this.DialogResult = true;
        }

        private void btnDemoExtend_Click(object sender, RoutedEventArgs e){
            // ExtendCnt defaults to 0; only the values 0 and 1 pass the check below, so at most
            // two extensions are granted, after which the counter stays at 2 and only a message
            // appears.
            int iCnt = int.Parse(GVar.ConfigDB.GetValue("ExtendCnt", "0").ToString());
            
            if (iCnt < 2)
            {
                // The stored use day becomes today minus 15 days and is written to both stores,
                // with the settings saved at once so the value outlasts the session.
                DateTime dt = DateTime.Today.AddDays(-15);
                GVar.ConfigDB.SetValue("UseDay", dt.ToString("yyyy-MM-dd"));
                J3Main.Properties.Settings.Default.UseDay = dt.ToString("yyyy-MM-dd");
                J3Main.Properties.Settings.Default.Save();
                iCnt++;
                GVar.ConfigDB.SetValue("ExtendCnt", iCnt.ToString());
                m_iCheckType = 2;
                this.DialogResult = true;
            }
            else{
                MessageBox.Show("이미 2번의 데모기간연장을 하여 불가합니다.", "확인");
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e){
            m_iCheckType = 1;
            this.DialogResult = true;
        }

        private void Window_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e){
            if (System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Shift) && 
                System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Control) && 
                System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Alt))
            {
                if (m_iDialogType == 0){
                    txtPassword.Visibility = System.Windows.Visibility.Visible;
                    txtPassword.Focus();
                }
                else{
                    MjLib.MsgBox.ShowInformation("PC MAC: " + GVar.MyPC.MacAddress);
                }
            }
        }

        private void txtPassword_KeyUp(object sender, System.Windows.Input.KeyEventArgs e){
            // This runs on every key release, so the extend button stays visible only while the
            // typed text matches exactly, and any further keystroke hides it again.
            if (txtPassword.Password == "DEMO_EXTEND_PASSWORD")
            {
                btnDemoExtend.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnDemoExtend.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
