/*
 * Lets the user edit two e-tax checkbox settings, which are loaded when the window loads. They are
 * written back only when Save, or F2, is pressed and at least one box differs from its loaded
 * state. The second setting is read and saved through GVar.ConfigDB, while the first passes no
 * store argument. A successful save shows a floating message on the owner window and closes the
 * dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
	/// <summary>
	/// ETaxV3ManageSettingWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ETaxV3ManageSettingWindow : Window
	{
		OptionWindowHelper m_helper = null;
		IConfigManager m_cfgForm = null;

		public ETaxV3ManageSettingWindow(IConfigManager _cfgForm)
		{
			InitializeComponent();

			m_helper = new OptionWindowHelper(_cfgForm);
			m_cfgForm = _cfgForm;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) { Close(); return; }

			LoadSettings();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
		}
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 with no modifier triggers the Save button, and marking the event handled keeps
			// the key from reaching the focused control.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
				return;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (IsChanged() == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str00813);
				return;
			}

			if (SaveSettings() == false) return;

			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
			DialogResult = true;
		}

		void LoadSettings()
		{
			m_helper.LoadSettingCheckBox(chkLoginDisableQuery, "국세청_전자세금계산서_로그인_자동조회_사용안함");
			m_helper.LoadSettingCheckBox(chkChangeDeleteSaleTax, "국세청_전자세금계산서_수정계산서발행시기존계산서미발행처리", false, GVar.ConfigDB);
		}

		bool IsChanged()
		{
			// Each box's Tag is cast to bool and compared with IsChecked, so Tag must hold a bool;
			// a null Tag makes the cast throw.
			if ((bool)chkLoginDisableQuery.Tag != chkLoginDisableQuery.IsChecked) return true;
			if ((bool)chkChangeDeleteSaleTax.Tag != chkChangeDeleteSaleTax.IsChecked) return true;

			return false;
		}

		bool IsValid()
		{
			return true;
		}

		bool SaveSettings()
		{
			if (IsValid() == false) return false;

			m_helper.SaveSettingCheckBox(chkLoginDisableQuery, "국세청_전자세금계산서_로그인_자동조회_사용안함");
			m_helper.SaveSettingCheckBox(chkChangeDeleteSaleTax, "국세청_전자세금계산서_수정계산서발행시기존계산서미발행처리", GVar.ConfigDB);
			return true;
		}

		private void btnHelpChangeDeleteSaleTax_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation("계약의 해제 및 이중발행정정으로\n마이너스 수정계산서 처리할 경우 기존 전표에 대해\n계산서 미발행처리가 되도록 하는 설정입니다.");
		}
	}
}
