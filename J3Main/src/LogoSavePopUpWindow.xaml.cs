/*
 * Modal popup that asks whether to save or delete a logo image. Both paths end with a true dialog
 * result, and m_DelYn tells the caller which one was chosen. F2 and F4, pressed without modifiers,
 * trigger save and delete.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class LogoSavePopUpWindow : Window
    {
        /// <summary>
        /// This is set to true only after the delete is confirmed, so a true result with this flag
        /// still false means save was chosen.
        /// </summary>
        public bool m_DelYn = false;

        public LogoSavePopUpWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
            return;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    // PerformClick runs the same handler as a mouse click, so the keyboard path
                    // and the button behave the same.
                    btnSave.PerformClick();
                    e.Handled = true;
                }
            }

            if (e.Key == Key.F4)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    btnDel.PerformClick();
                    e.Handled = true;
                }
            }

        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Answering No leaves the window open with no result and m_DelYn unchanged.
            if (MsgBox.ShowYesNo("정말 로고 이미지를 삭제하시겠습니까?", "로고 이미지 삭제") == MessageBoxResult.No)
                return;

            this.DialogResult = true;
            m_DelYn = true;
            Close();
        }

    }
}
