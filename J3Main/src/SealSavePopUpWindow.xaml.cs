/*
 * Small prompt window whose labels depend on a numeric mode chosen by the caller. Save and
 * confirmed delete both set DialogResult to true; only delete also sets m_DelYn, which is how the
 * caller tells them apart. F2 and F4 with no modifier keys click Save and Delete.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// SealSavePopUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
   
    [DesignTimeVisible(false)]
    public partial class SealSavePopUpWindow : Window
    {
        int m_SealType = 0; // 0 : 메모, 1 : 전표인코드등록, 2 : 거래명세서인.코드. m_SealType=1(전표인코드등록),default(메모)  

        /// <summary>
        /// Read by the caller after the dialog closes, because DialogResult is true for both save
        /// and delete.
        /// </summary>
        public bool m_DelYn = false;
 
        /// <summary>
        /// Modes 0 to 6 are handled in Window_ContentRendered. Any other value keeps the XAML
        /// texts.
        /// </summary>
        public SealSavePopUpWindow(int _iSealType = 0)
        {
            InitializeComponent();
            m_SealType = _iSealType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// The keys act only with no modifier held, so Shift+F2 passes through. Handled stops
        /// further processing of the key.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// The texts change only after the first render. Modes 1, 3, 4 and 5 use the same label
        /// text, mode 2 also widens the window to 400, and mode 6 also changes the title and the
        /// group box header.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            switch (m_SealType)
            {
                case 0: // 메세지 
                    break;
                case 1: // 전표인코드등록
                    lbl1.Content = Properties.Resources.Str05383;
                    break;
                case 2: // 거래명세서인코드등록
                    this.Width = 400;
                    lbl1.Content = Properties.Resources.Str05384;
                    break;
                case 3: // 영수증
                    lbl1.Content = Properties.Resources.Str05383;
                    break;
                case 4: // 기존방식·QR방식 출력
                    lbl1.Content = Properties.Resources.Str05383;
                    break;
                case 5: // 전표인코드등록(배송확정)
                    lbl1.Content = Properties.Resources.Str05383;
                    break;
                case 6: // 보조결제 승인번호 저장
                    this.Title = Properties.Resources.Str14292;
                    this.gb1.Header = Properties.Resources.Str14293;
                    this.lbl1.Content = Properties.Resources.Str14294;
                    break;
            }
        }

        /// <summary>
        /// Mode 6 uses its own confirmation caption and message; every other mode shares the
        /// generic pair.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            string caption = string.Empty;
            string message = string.Empty;

            if(m_SealType == 6)
            {
                caption = Properties.Resources.Str14295;
                message = Properties.Resources.Str14296;
            }
            else
            {
                caption = Properties.Resources.Str04128;
                message = Properties.Resources.Str04129;
            }

            // Answering No leaves the window open with DialogResult and m_DelYn unchanged.
            if (MsgBox.ShowYesNo(message, caption) == MessageBoxResult.No)
                return;

            DialogResult = true;
            m_DelYn = true;
            Close();

        }
    }
}
