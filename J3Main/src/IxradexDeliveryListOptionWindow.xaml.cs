using System.Data;
using System.Data.Common;
using MjLib;
using MjWpfForms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Concurrent;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// IxradexDeliveryListOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class IxradexDeliveryListOptionWindow : Window
    {
        private IConfigManager m_cfgForm;
        private bool isCheckedAutoReceipt;
        private int IsPrintType;
        private bool isModified = false;

        /// <summary>
        /// ixradexDeliveryListOptionWindow 생성자
        /// </summary>
        /// <param name="cfgForm">config파일을 읽기 위한 model</param>
        public IxradexDeliveryListOptionWindow(IConfigManager cfgForm)
        {
            this.InitializeComponent();
            m_cfgForm = cfgForm;
        }

        /// <summary>
        /// IxradexDeliveryListOptionWindow가 Load될 때 수행될 로직
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 컨트롤 객체 자신</param>
        /// <param name="e">발생하는 이벤트의 정보</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // bool.Parse throws if the stored value is not "True" or "False"; the default keeps a
            // missing key valid.
            chkAutoReceipt.IsChecked = bool.Parse(m_cfgForm.GetValue("배송목록_자동거래명세서내부발행", "False"));
            isCheckedAutoReceipt = bool.Parse(m_cfgForm.GetValue("배송목록_자동거래명세서내부발행", "False"));

            // The stored number is used directly as the combo index, so only 0 or 1 points at an
            // item; -1 leaves nothing selected.
            IsPrintType = int.Parse(m_cfgForm.GetValue("배송목록_거래명세표출력구분", "0"));
            cmbPrintType.SelectedIndex = IsPrintType;
        }

        /// <summary>
        /// IxradexDeliveryListOptionWindow가 Close될 때 수행될 로직
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 컨트롤 객체 자신</param>
        /// <param name="e">발생하는 이벤트의 정보</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult == true)
            {
                return;
            }
            if (this.isModified)
            { 
                // The window title is not used as the caption here; the application product name
                // is used instead.
                if(MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// IxradexDeliveryListOptionWindow 저장하기를 눌렀을 때 수행될 로직
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 컨트롤 객체 자신</param>
        /// <param name="e">발생하는 이벤트의 정보</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //체크 박스와 SelectedIndex 저장
            m_cfgForm.SetValue("배송목록_자동거래명세서내부발행", isCheckedAutoReceipt.ToString());
            // The index is saved as text so Window_Loaded can read it back with int.Parse.
            m_cfgForm.SetValue("배송목록_거래명세표출력구분", cmbPrintType.SelectedIndex.ToString());
            // Clearing the flag before DialogResult closes the window means Closing would not
            // prompt even if it checked the flag.
            isModified = false;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            this.DialogResult = true;
        }

        /// <summary>
        /// Window가 작동 중인 상황에서 키보드 Key를 입력 받았을 때 수행될 로직
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 컨트롤 객체 자신</param>
        /// <param name="e">발생하는 이벤트의 정보</param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 자동거래명세서 내부 발행 창을 체크 했을 때
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 컨트롤 객체 자신</param>
        /// <param name="e">발생하는 이벤트의 정보</param>
        private void chkAutoReceipt_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value throws if the box is in the indeterminate state; this box has no
            // three-state setting, so it stays true or false.
            isCheckedAutoReceipt = ((CheckBox)sender).IsChecked.Value;
            isModified = true;
        }

        /// <summary>
        /// 거래명세서 출력구분의 값이 바뀌었을 때
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 컨트롤 객체 자신</param>
        /// <param name="e">발생하는 이벤트의 정보</param>
        private void cmbPrintType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection, set from config in Window_Loaded, removes no item, so it does
            // not count as a user change.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            isModified = true;
        }

        /// <summary>
        /// 창을 닫았을 때
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 컨트롤 객체 자신</param>
        /// <param name="e">발생하는 이벤트의 정보</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
