/*
 * Asks for an order date and two options before an estimate is exported to an order. On load, the
 * shared window setup runs and the checkboxes are restored from per-form user config. OK validates
 * the date against the last closing date, copies the controls into the read-only properties and
 * writes the checkbox states back to config. Only then does it set DialogResult, so a caller that
 * gets true can read OrderDate, ResultJumpToOrder and ExceptBigo.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// 주문입력 선택 다이어로그
    /// </summary>
    public partial class EstimateExportToOrderDialog : Window
    {
        private IConfigManager m_cfgForm;				//개인화설정 관리자
        private DataRow        m_masterRow;				//마스터데이타
        
        #region =========================== 속성 ==============================

        public bool ResultJumpToOrder { get; private set; }		   //주문화면으로 이동할지
        public DateTime OrderDate { get; private set; }            //주문일자
        public bool ExceptBigo { get; private set; }               //비고제외

        #endregion

        public EstimateExportToOrderDialog(DataRow _mastRow)
        {
            this.InitializeComponent();

            m_masterRow = _mastRow;
            // Config is keyed by the class name, so this dialog keeps its options apart from other
            // forms.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }


        #region ====================== 이벤트 함수들 ==========================

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before InitControls runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!SaveSettings())
            {
                return; 
            }
            DialogResult = true;
        }

        #endregion


        #region   ============================== 기타 함수들 ==========================================

        /// <summary>
        /// 화면 콘트롤들 초기화
        /// </summary>
        private Boolean InitControls()
        {
            dtpDate.ToDay();

            // Config values are strings. Only the exact text "True" checks the box; a missing or
            // other value leaves it unchecked.
            chkJumpToOrder.IsChecked = m_cfgForm.GetValue("주문화면으로이동", "False") == "True";
            chkExceptBigo.IsChecked = m_cfgForm.GetValue("견적비고제외", "False") == "True";

            return true;
        }

        private Boolean IsValid()
        {
            // CompareTo returns <= 0 for a date equal to or earlier than the last closing date, so
            // both are refused and the OK press is ignored.
            if (this.dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(String.Format(Properties.Resources.Str04064, J3Main.Modules.DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate))); 

                return false;
            }

            return true;
        }
        
        /// <summary>
        /// 화면 콘트롤들의 내용을 멤버들로 적용
        /// </summary>
        private Boolean SaveSettings()
        {
            if (!IsValid())
            {
                return false;
            }

            // The properties are set only after validation passes, so a refused date leaves them
            // unchanged.
            OrderDate = this.dtpDate.DateTime;
            ResultJumpToOrder = this.chkJumpToOrder.IsChecked.Value;
            ExceptBigo = this.chkExceptBigo.IsChecked.Value;

            // bool?.ToString() gives "True" or "False", matching the exact "True" test in
            // InitControls, so the saved choice round-trips.
            m_cfgForm.SetValue("주문화면으로이동", chkJumpToOrder.IsChecked.ToString());
            m_cfgForm.SetValue("견적비고제외", chkExceptBigo.IsChecked.ToString());

            return true;
        }

        #endregion

    }

}
