/*
 * Lets the user turn one stored boolean option on or off and save it through the config manager
 * passed in. On load, the check box is filled from that option and the same value is mirrored into
 * isChecked. Each click updates the mirror and marks the window modified. Saving writes the box
 * state back, clears the flag and closes with DialogResult true, so the close prompt appears only
 * when changes were left unsaved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    ///  폐쇄형 옵션 창 
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class EditedLogOptionWindow
    {         
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Single-slot array that GetCheckValue hands out by reference, so a holder sees the state
        /// as of the last load or click, saved or not.
        /// </summary>
        private bool[] isChecked = new bool[1];
        private bool isModified = false;

        /// <summary>
        /// Built on the same config manager, so the box it fills and the key written on save refer
        /// to one store.
        /// </summary>
        private OptionWindowHelper m_helper;

        public EditedLogOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();
            m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(m_cfgForm);

            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
        }

        /// <summary>
        /// 옵션창 로드
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_helper.LoadSettingCheckBox(chkMidxDataCreated, "전표수정삭제내역_원자료등록일시표시", false);
            // The key is read again here so isChecked starts in step with the box; a missing key
            // falls back to "False".
            isChecked[0] = Boolean.Parse(m_cfgForm.GetValue("전표수정삭제내역_원자료등록일시표시", "False"));
        }

        /// <summary>
        /// 옵션창 종료
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is true only after a save, so only an unsaved modification asks;
            // answering No cancels the close.
            if (DialogResult != true && isModified)
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName()) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 옵션창 설정 저장
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The stored text is the nullable bool's ToString, such as "True" or "False", which
            // Boolean.Parse in Window_Loaded reads back.
            m_cfgForm.SetValue("전표수정삭제내역_원자료등록일시표시", chkMidxDataCreated.IsChecked.ToString());
            isModified = false;
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);

            // Setting DialogResult closes the window, and because it is true Window_Closing skips
            // the prompt.
            DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as the save button; Handled keeps the key from
            // reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        public bool[] GetCheckValue()
        {
            return isChecked;
        }

        /// <summary>
        /// 체크 이벤트
        /// </summary>
        private void chkMidxDataCreated_Click(object sender, RoutedEventArgs e)
        {
            isChecked[0] = ((CheckBox)sender).IsChecked.Value;
            // Any click counts as a change, even one that returns the box to its loaded state.
            isModified = true;
        }


    }
}
