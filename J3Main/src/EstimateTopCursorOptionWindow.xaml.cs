/*
 * Lets the user choose which estimate header fields take a tab stop, using fifteen check boxes,
 * each stored through OptionWindowHelper under its own "TabStop_" key. LoadSettings reads every
 * box with its default, IsChanged compares each box with its Tag, and SaveSettings writes the same
 * keys back, so the three lists must stay in step. Closing with unsaved changes asks for
 * confirmation. F2 runs the same save path as the button.
 */
using System.ComponentModel;
//
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
//
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
	/// <summary>
	/// EstimateTopCursorOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class EstimateTopCursorOptionWindow : Window
	{
		OptionWindowHelper m_helper;
		IConfigManager m_cfgForm;

		// 생성자.
		public EstimateTopCursorOptionWindow(IConfigManager _cfgForm)
		{
			InitializeComponent();

			m_helper = new OptionWindowHelper(_cfgForm);
			this.m_cfgForm = _cfgForm;
		}

		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// A failed common load step closes the window before any setting is read.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}

			InitControls();
		}

		void Window_Closing(object sender, CancelEventArgs e)
		{
			// 저장하지 않고 창을 닫을 때 한번 더 묻기.
			if (this.DialogResult != true &&
			    IsChanged() &&
				MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
			{
				// Answering No keeps the window open. After a successful save DialogResult is
				// true, so this prompt is skipped.
				e.Cancel = true;
				return;
			}

			// The common closing work runs only when the close actually goes ahead.
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl, Alt, Shift 조합 제외
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				// The click goes through btnSave_Click, so the unchanged check and the save
				// message still apply.
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
		}

		#region << 버튼 이벤트 처리 >>

		void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// When nothing changed, an information message is shown and the window neither saves
			// nor closes.
			if (!IsChanged())
			{
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813);
				return;
			}

			// 저장 수행
			if (!SaveSettings())
			{
				return;
			}

			FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner);
			// Setting DialogResult to true closes the dialog, and Window_Closing then skips the
			// unsaved-changes prompt.
			this.DialogResult = true;
		}

		#endregion

		#region << 화면 초기화 및 설정 >>

		private bool InitControls()
		{
			// 설정 불러오기
			LoadSettings();

			return true;
		}

		private void LoadSettings() {
			//사이트 확장성.
			if(!GVar.ConfigDB.AddonProjectManage) {
				// Hiding the project box does not stop it from being loaded and saved below. Its
				// value stays as loaded, so IsChanged sees no change from it.
				chkTabStop_Project.Visibility= System.Windows.Visibility.Collapsed;
			}

			// Of the fifteen defaults, Refer, Validate, Title and Paytype start as true and the
			// other eleven start as false.
			m_helper.LoadSettingCheckBox(chkTabStop_EstiDate, "TabStop_견적일자", false);//견적일자 탭.
			m_helper.LoadSettingCheckBox(chkTabStop_DlivDate, "TabStop_납품예정일", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Project, "TabStop_프로젝트", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Charge, "TabStop_담당자", false);//담당자 탭.
			m_helper.LoadSettingCheckBox(chkTabStop_VatType, "TabStop_세액구분", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Refer, "TabStop_참조", true);//참조 탭.
			m_helper.LoadSettingCheckBox(chkTabStop_Validate, "TabStop_유효기간", true);
			m_helper.LoadSettingCheckBox(chkTabStop_Title, "TabStop_견적내용", true);
			m_helper.LoadSettingCheckBox(chkTabStop_Paytype, "TabStop_결제조건", true);
			m_helper.LoadSettingCheckBox(chkTabStop_Bigo, "TabStop_견적비고", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Extra1, "TabStop_기타사항1", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Extra2, "TabStop_기타사항2", false);
			m_helper.LoadSettingCheckBox(chkTabStop_TelNo, "TabStop_전화번호", false);
			m_helper.LoadSettingCheckBox(chkTabStop_FaxNo, "TabStop_팩스번호", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Email, "TabStop_이메일", false);
		}

		/// <summary>
		/// 값이 변경되었는지 확인한다.
		/// </summary>
		private bool IsChanged()
		{
			// Each Tag is cast to bool, so it must hold a bool after loading. A null IsChecked
			// compares unequal to either bool and counts as a change. The checks stop at the first
			// difference.
			if ((bool)chkTabStop_EstiDate.Tag != chkTabStop_EstiDate.IsChecked) return true;
			if ((bool)chkTabStop_DlivDate.Tag != chkTabStop_DlivDate.IsChecked) return true;
			if ((bool)chkTabStop_Project.Tag != chkTabStop_Project.IsChecked) return true;
			if ((bool)chkTabStop_Charge.Tag != chkTabStop_Charge.IsChecked) return true;
			if ((bool)chkTabStop_VatType.Tag != chkTabStop_VatType.IsChecked) return true;
			if ((bool)chkTabStop_Refer.Tag != chkTabStop_Refer.IsChecked) return true;
			if ((bool)chkTabStop_Validate.Tag != chkTabStop_Validate.IsChecked) return true;
			if ((bool)chkTabStop_Title.Tag != chkTabStop_Title.IsChecked) return true;
			if ((bool)chkTabStop_Paytype.Tag != chkTabStop_Paytype.IsChecked) return true;
			if ((bool)chkTabStop_Bigo.Tag != chkTabStop_Bigo.IsChecked) return true;
			if ((bool)chkTabStop_Extra1.Tag != chkTabStop_Extra1.IsChecked) return true;
			if ((bool)chkTabStop_Extra2.Tag != chkTabStop_Extra2.IsChecked) return true;
			if ((bool)chkTabStop_TelNo.Tag != chkTabStop_TelNo.IsChecked) return true;
			if ((bool)chkTabStop_FaxNo.Tag != chkTabStop_FaxNo.IsChecked) return true;
			if ((bool)chkTabStop_Email.Tag != chkTabStop_Email.IsChecked) return true;
			return false;
		}

		private bool IsValid()
		{
			return true;
		}

		/// <summary>
		/// Each key must match its LoadSettings key exactly, or the value is saved under one key
		/// and read back as the default from another. The method returns true, so btnSave_Click
		/// always goes on to the success message.
		/// </summary>
		private bool SaveSettings()
		{
			// 설정저장
			m_helper.SaveSettingCheckBox(chkTabStop_EstiDate, "TabStop_견적일자");
			m_helper.SaveSettingCheckBox(chkTabStop_DlivDate, "TabStop_납품예정일");
			m_helper.SaveSettingCheckBox(chkTabStop_Project, "TabStop_프로젝트");
			m_helper.SaveSettingCheckBox(chkTabStop_Charge, "TabStop_담당자");
			m_helper.SaveSettingCheckBox(chkTabStop_VatType, "TabStop_세액구분");
			m_helper.SaveSettingCheckBox(chkTabStop_Refer, "TabStop_참조");
			m_helper.SaveSettingCheckBox(chkTabStop_Validate, "TabStop_유효기간");
			m_helper.SaveSettingCheckBox(chkTabStop_Title, "TabStop_견적내용");
			m_helper.SaveSettingCheckBox(chkTabStop_Paytype, "TabStop_결제조건");
			m_helper.SaveSettingCheckBox(chkTabStop_Bigo, "TabStop_견적비고");
			m_helper.SaveSettingCheckBox(chkTabStop_Extra1, "TabStop_기타사항1");
			m_helper.SaveSettingCheckBox(chkTabStop_Extra2, "TabStop_기타사항2");
			m_helper.SaveSettingCheckBox(chkTabStop_TelNo, "TabStop_전화번호");
			m_helper.SaveSettingCheckBox(chkTabStop_FaxNo, "TabStop_팩스번호");
			m_helper.SaveSettingCheckBox(chkTabStop_Email, "TabStop_이메일");
			return true;
		}

		private void chkAddSearch_Click(object sender, RoutedEventArgs e)
		{

		}


		#endregion

	}
}
