/*
 * Collects a date and a jump option for turning a sales order into a production request, and
 * exposes them through read-only properties once OK passes validation. Window_Loaded restores the
 * saved date option and checkbox state. The radio handler switches the date picker between free
 * entry and the order row's orddate. btnOK_Click calls SaveSettings, which validates the input,
 * fills the Result properties and saves the checkbox before DialogResult is set to true.
 */
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// SaleOrdToMakeRequestDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrdToMakeRequestDialog : Window
    {
        /// <summary>
        /// Per-user form settings that keep the last date option index and the jump checkbox state
        /// between openings.
        /// </summary>
        IConfigManager m_cfgForm;
        RadioButton[] m_rdoDateTypes;
        DataRow m_masterRow;

        public DateTime ResultDate { get; private set; }   // 선택한 날짜 (매출일 또는 지정일)
        public int ResultDateType { get; private set; }     // 매출일 (0), 지정일 (1) 상수
        public bool ResultJumpToMake { get; private set; }  // 생산의뢰 화면으로 이동 여부

        public SaleOrdToMakeRequestDialog(DataRow _mastRow)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The array order fixes the ControlsUtil indexes: 0 is rdoDateType1 and 1 is
            // rdoDateType2.
            m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2 };
            m_masterRow = _mastRow;
        }

        #region Window Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitControls();

            btnOK.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (SaveSettings() == false) return;

            this.DialogResult = true;
        }

        private bool InitControls()
        {
            // 매출일
            dtpDate.ToDay();

            // 기존에 선택한 옵션으로 일자옵션 셋팅
            int selIdx = Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            // Only a stored index of 1 is applied; 0 or any other value leaves the selection made
            // in XAML.
            if (selIdx >= 1 && selIdx <= 1) ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, selIdx);

            chkJumpToMake.IsChecked = m_cfgForm.GetValue("생산의뢰화면으로이동", "False") == "True";
            return true;
        }

        // 입력값 검사
        private bool IsValid()
        {
            // 희망 생산 마감일이 생산 마감일보단 커야함
            if (rdoDateType1.IsChecked == true)
            {
                // With the first option the date must be strictly later than the last closing
                // date, so an equal date is rejected as well.
                if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
                    return false;
                }
            }

            return true;
        }

        private bool SaveSettings()
        {
            // 입력값 검사
            if (IsValid() == false) return false;

            ResultDate = dtpDate.DateTime;
            ResultJumpToMake = chkJumpToMake.IsChecked.Value;
            // 0 stands for the first radio button and 1 for the second.
            if (rdoDateType1.IsChecked == true) ResultDateType = 0;
            else ResultDateType = 1;

            // Only the checkbox is saved here; the date option index is saved in
            // rdoDateTypes_Checked.
            m_cfgForm.SetValue("생산의뢰화면으로이동", chkJumpToMake.IsChecked.ToString());
            return true;
        }

        private void rdoDateTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdoDateType = sender as RadioButton;
            if (rdoDateType == null) return;

            if (rdoDateType.Name == "rdoDateType1")
            {
                dtpDate.IsEnabled = true;
            }
            else
            {
                // The second option fixes the date to the order row's orddate and locks the
                // picker; the cast needs orddate to hold a DateTime.
                dtpDate.DateTime = (DateTime)m_masterRow["orddate"];
                dtpDate.IsEnabled = false;
            }

            // The index is saved only while the window is active, so checks made while it is not
            // active leave the stored option unchanged.
            if (this.IsActive)
            {
                m_cfgForm.SetValue("일자옵션Index", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());
            }
        }
    }
}
