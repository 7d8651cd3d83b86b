/*
 * Option dialog that loads ten check flags and two combo-box indexes from an IConfigManager, lets
 * the user change them, and writes them back on save. On load each setting is read twice: once
 * into its control through OptionWindowHelper, and once into the isChecked array. The click
 * handlers keep that array in step with the check boxes, and GetCheckValue hands it to the caller.
 * Saving writes every control back to the config and sets DialogResult to true, which closes the
 * window. The closing handler asks for confirmation only when a check box was clicked and nothing
 * was saved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using J3Main.Properties;

namespace J3Main
{
	/// <summary>
	/// CustomerBalanceOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class CustomerBalanceOptionWindow : Window     
	{
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Flags returned by GetCheckValue. Load sets slot 0 true and slot 5 false, and nothing
        /// here changes them later; slot 6 tracks whether the month-split combo index is nonzero,
        /// and every other slot follows one check box.
        /// </summary>
        private bool[] isChecked = new bool[10];
        /// <summary>
        /// Holds the month-split setting as an integer, parsed only on load; a stored value that is
        /// not an integer makes int.Parse throw.
        /// </summary>
        private int[] isOption = new int[1];
        /// <summary>
        /// Set only by check-box clicks, so changing a combo box alone never brings up the
        /// unsaved-changes prompt.
        /// </summary>
        bool isModified;
        OptionWindowHelper m_helper;
        
		public CustomerBalanceOptionWindow( IConfigManager cfgForm  )
		{
			this.InitializeComponent();
            m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(m_cfgForm);
            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            isChecked[0] = true;

            m_helper.LoadSettingComboBoxIndex(this.cmbDelayType, "미수_미불금현황_지연일계산기준", "0");
            
            // Any stored value other than "0", for example "1" or "2", makes slot 6 true.
            isChecked[6] = m_cfgForm.GetValue("미수_미불금현황_개월분할시조회방법", "0") == "0" ? false : true;
            m_helper.LoadSettingComboBoxIndex(this.cmbDealNumType, "미수_미불금현황_개월분할시조회방법", "0");
            isOption[0] = int.Parse(m_cfgForm.GetValue("미수_미불금현황_개월분할시조회방법", "0"));

            SetDealNumView();

            // Without the project add-on the check box is disabled, but its saved value is still
            // loaded into the box and into slot 7.
            if (GVar.ConfigDB.AddonProjectManage)
                this.chkProject.IsEnabled = true;
            else
                this.chkProject.IsEnabled = false;

            m_helper.LoadSettingCheckBox(this.chkProject, "미수_미불금현황_프로젝트별조회", false);
            isChecked[7] = Convert.ToBoolean(m_cfgForm.GetValue("미수_미불금현황_프로젝트별조회", false.ToString()));
            
            m_helper.LoadSettingCheckBox(this.chkBalanceInc, "미수_미불금현황_잔액0포함", false);
            isChecked[1] = Convert.ToBoolean(m_cfgForm.GetValue("미수_미불금현황_잔액0포함", false.ToString()));
            
            m_helper.LoadSettingCheckBox(this.chkBuySaleCustExc, "미수_미불금현황_매입매출처제외", false);
            isChecked[2] = Convert.ToBoolean(m_cfgForm.GetValue("미수_미불금현황_매입매출처제외", false.ToString())); 

            m_helper.LoadSettingCheckBox(this.chkNoManageExc, "미수_미불금현황_숨김업체제외", false);
            isChecked[3] = Convert.ToBoolean(m_cfgForm.GetValue("미수_미불금현황_숨김업체제외", false.ToString()));

            m_helper.LoadSettingCheckBox(this.chkNoDealCustExc, "미수_미불금현황_무거래업체제외", false);
            isChecked[4] = Convert.ToBoolean(m_cfgForm.GetValue("미수_미불금현황_무거래업체제외", false.ToString())); 

            isChecked[5] = false;

            m_helper.LoadSettingCheckBox(this.chkSameDayReYn, "미수_미불금현황_기간입금포함적용", false);
            isChecked[8] = Convert.ToBoolean(m_cfgForm.GetValue("미수_미불금현황_기간입금포함적용", false.ToString()));

            m_helper.LoadSettingCheckBox(this.chkShareView, "미수_미불금현황_공유거래처타사업장내역보기", false);
            isChecked[9] = Convert.ToBoolean(m_cfgForm.GetValue("미수_미불금현황_공유거래처타사업장내역보기", false.ToString()));            
        }

        /// <summary>
        /// Saving sets DialogResult to true before this runs, so the prompt appears only when the
        /// window is closed unsaved after a check-box click. Answering No cancels the close and
        /// keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.DialogResult != true)
            {
                if (isModified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Slot 6 is recomputed here and not on selection change, so it reflects the combo only
            // after a save.
            m_cfgForm.SetValue("미수_미불금현황_개월분할시조회방법", cmbDealNumType.SelectedIndex.ToString());
            isChecked[6] = cmbDealNumType.SelectedIndex != 0;

            m_cfgForm.SetValue("미수_미불금현황_지연일계산기준", cmbDelayType.SelectedIndex.ToString());

            // IsChecked is a nullable bool, so a checked or unchecked box is stored as "True" or
            // "False", the form Convert.ToBoolean reads back on load.
            m_cfgForm.SetValue("미수_미불금현황_프로젝트별조회", this.chkProject.IsChecked.ToString()) ;           

            m_cfgForm.SetValue("미수_미불금현황_잔액0포함", this.chkBalanceInc.IsChecked.ToString());
                        
            m_cfgForm.SetValue("미수_미불금현황_매입매출처제외", this.chkBuySaleCustExc.IsChecked.ToString());

            m_cfgForm.SetValue("미수_미불금현황_숨김업체제외", this.chkNoManageExc.IsChecked.ToString());

            m_cfgForm.SetValue("미수_미불금현황_무거래업체제외", this.chkNoDealCustExc.IsChecked.ToString());

            m_cfgForm.SetValue("미수_미불금현황_기간입금포함적용", this.chkSameDayReYn.IsChecked.ToString());

            m_cfgForm.SetValue("미수_미불금현황_공유거래처타사업장내역보기", this.chkShareView.IsChecked.ToString()); 

          
			// Setting DialogResult below closes the window, and Window_Closing then skips its
			// prompt because the result is true.
			isModified = false;
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
			this.DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Plain F2, with no modifier keys held, acts as the save button; marking it handled
            // stops the key from reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }

        }

		/// <summary>
		/// Returns the live array, not a copy, so the caller also sees any later changes the dialog
		/// makes to it.
		/// </summary>
		public bool[] GetCheckValue()
		{
			return isChecked;
		}

        private void btnDealNum_Click(object sender, RoutedEventArgs e)
        {
            // Shows no message when the event args carry no routed event.
            if (e.RoutedEvent == null)
                return;

            string strCont = string.Empty;

            // Only index 1 gets its own explanation; every other index, including 2, shows the
            // other text.
            if (this.cmbDealNumType.SelectedIndex == 1)
            {
                strCont = "해당설정은 입금과 거래 번호가 연결되어 있을 경우\n\n";
                strCont += "개월 분할 조회 시 입금을 최초 미수부터 차감하지 않고\n\n";
                strCont += "거래가 있었던 월에 미수를 차감 시키는 설정입니다.";
            }
            else
            {
                strCont = "해당설정은 개월 분할 조회 시\n\n";
                strCont += "각 월별 마지막 미수금(잔액)이 표기되는 설정입니다.";
            }

            MsgBox.ShowInformation(strCont);
        }

        private void chkProject_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value throws if the box is indeterminate. Each click handler copies its
            // box into its own slot and marks the dialog modified.
            isChecked[7] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void chkBalanceInc_Click(object sender, RoutedEventArgs e)
        {
            isChecked[1] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void chkNoManageExc_Click(object sender, RoutedEventArgs e)
        {
            isChecked[3] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void chkBuySaleCustExc_Click(object sender, RoutedEventArgs e)
        {
            isChecked[2] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void chkNoDealCustExc_Click(object sender, RoutedEventArgs e)
        {
            isChecked[4] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void chkSameDayReYn_Click(object sender, RoutedEventArgs e)
        {
            isChecked[8] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void cmbDealNumType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SetDealNumView();
        }

        /// <summary>
        /// Only index 0 hides the help button and enables the same-day check box. Index 1, higher
        /// indexes and no selection (-1) all show the button and disable the box. This runs on load
        /// and on every selection change.
        /// </summary>
        private void SetDealNumView()
        {
            if (this.cmbDealNumType.SelectedIndex == 0)
            {
                this.btnDealNum.Visibility = Visibility.Collapsed;
                this.chkSameDayReYn.IsEnabled = true;
            }
            else if (this.cmbDealNumType.SelectedIndex == 1)
            {
                this.btnDealNum.Visibility = Visibility.Visible;
                this.chkSameDayReYn.IsEnabled = false;
            }
            else
            {
                this.btnDealNum.Visibility = Visibility.Visible;
                this.chkSameDayReYn.IsEnabled = false;
            }
        }

        private void chkShareView_Click(object sender, RoutedEventArgs e)
        {
            isChecked[9] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }
    }
}
