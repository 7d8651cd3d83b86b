using System.Windows;
using System.Windows.Controls;
using System.Data;

using MjLib;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// 구성품 재고 조회 옵션 창을 관리하는 클래스입니다.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ExpriationStockOptionWindow : Window
    {
        private IConfigManager m_cfgForm;
        private bool isModified = false;

        /// <summary>
        /// WPF의 공통 기능을 제공하기 위한 클래스입니다.
        /// </summary>
        private OptionWindowHelper m_helper;

        /// <summary>
        /// One slot per option, indexed by position; GetCheckValue hands this same array to
        /// callers, so they see later changes to it.
        /// </summary>
        private bool[] isChecked = new bool[1];
        
        /// <summary>
        /// 구성품 재고 조회 옵션 창에 대한 클래스 생성자입니다.
        /// </summary>
        /// <param name="cfgForm">폼설정</param>
        public ExpriationStockOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();

            //폼설정
            m_cfgForm = cfgForm;

            //WPF의 공통 기능을 제공하기 위한 객체입니다.
            m_helper = new OptionWindowHelper(m_cfgForm);

            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
        }


        //창이 Load되면...
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonBoxManage2)
            {
                chkStockView.Visibility = Visibility.Visible;
            }
            else
            {
                chkStockView.Visibility = Visibility.Collapsed;
            }

            //신박스_구성품재고조회
            m_helper.LoadSettingCheckBox(chkStockView, "신박스_구성품재고조회", false, null);
            
            // Reads the stored value again rather than the checkbox, so the returned array
            // reflects what is saved even when the checkbox is collapsed; bool.Parse throws if the
            // stored text is not "True" or "False".
            isChecked[0] = bool.Parse(m_cfgForm.GetValue("신박스_구성품재고조회", "False"));
        }

        //창이 Closing되면...
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Prompts only when a checkbox was clicked and the dialog is closing without a
            // successful save; btnSave_Click sets DialogResult to true, which skips this.
            if (DialogResult != true && this.isModified)
            {
                //아직 수정된 옵션을 저장하지 않았습니다. 그래도 종료하시겠습니까?
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        //[취소] 버튼을 클릭하면...
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        
        //[확인] 버튼을 클릭하면...
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //신박스_구성품재고조회
            m_cfgForm.SetValue("신박스_구성품재고조회", chkStockView.IsChecked.ToString());
            
            // Cleared before DialogResult is set, because setting it closes the window and runs
            // Window_Closing, which would otherwise prompt.
            isModified = false;
            
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            DialogResult = true;
        }
        

        //F2 키를 누르면 저장합니다.
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 saves only when no modifier is held, so combinations such as Ctrl+F2 pass
            // through.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 체크 항목을 리턴합니다.
        /// </summary>       
        /// <returns>체크 항목</returns>
        public bool[] GetCheckValue()
        {
            return isChecked;
        }
        private void chkStockView_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value assumes a two-state checkbox; a null state would throw.
            isChecked[0] = ((CheckBox)sender).IsChecked.Value;
            isModified = true;
        }
    }
}
