/*
 * Shows a dialog with one checkbox setting. It loads the stored value through OptionWindowHelper
 * when the window loads and writes it back when the user saves, either with the Save button or
 * with F2. Change detection compares the checkbox state with its Tag, so IsChanged expects
 * LoadSettings to have stored the original value there as a bool. Closing without a true
 * DialogResult while a change is pending asks the user to confirm, and the shared GMod load and
 * close routines run at both ends of the dialog's lifetime.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using MjWpfForms;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
	public partial class QuickOrderReturnOptionWindow : Window
	{
		#region 변수


		OptionWindowHelper m_helper;
		IConfigManager m_cfgForm;


		#endregion


		#region 생성자

		public QuickOrderReturnOptionWindow( IConfigManager _cfgForm)
        {
            this.InitializeComponent();
            m_helper = new OptionWindowHelper( _cfgForm);

			m_cfgForm = _cfgForm;
        }

		#endregion


		#region 이벤트

		#region Window_Loaded

		private void Window_Loaded( object sender, RoutedEventArgs e)
		{
			// If the shared load check fails, the window closes at once and InitControls never
			// runs.
			if( GMod.WindowLoadedCommon( this, m_cfgForm) == false) { Close(); return; }

			//==========================================================================
			// control 초기화
			//==========================================================================
			InitControls();
		}

		#endregion


		//=====================================================
		// Window_Closing
		//=====================================================
		private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Saving sets DialogResult to true, so the prompt is skipped after a save; answering
			// No cancels the close and also skips GMod.WindowClosingCommon.
			if( this.DialogResult != true && IsChanged() == true && MsgBox.ShowYesNo( this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No) { e.Cancel = true; return; }

			GMod.WindowClosingCommon( this, m_cfgForm);
		}



		#region 컨트롤 이벤트

		//=====================================================
		// Window_PreviewKeyDown
		//=====================================================
		private void Window_PreviewKeyDown( object sender, KeyEventArgs e)
		{
			// F2 with no modifier keys acts as a Save click, and marking the key handled keeps it
			// from reaching the focused control.
			if( e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick( btnSave); e.Handled = true; }
		}



		//=====================================================
		// btnSave_Click
		//=====================================================
		private void btnSave_Click( object sender, RoutedEventArgs e)
		{
			//==============================================================
			// 변경내역 확인
			//==============================================================
			if( IsChanged() == false) { MsgBox.ShowInformation( Properties.Resources.Str00813); return; }


			//==============================================================
			// 설정값 저장
			//==============================================================
			if( SaveSettings() == false) { return; }

			FloatMsg.Show( Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);

			// Setting DialogResult closes the dialog, and Window_Closing then sees true and does
			// not prompt.
			DialogResult = true;
		}



		#endregion

		#endregion


		#region 메소드

		//=====================================================
		// InitControls
		//=====================================================
		private bool InitControls()
		{

			// 설정값 Load
			LoadSettings();

			// Always returns true, and Window_Loaded ignores the result.
			return true;
		}

		#region 설정값

		//=====================================================
		// LoadSettings
		//=====================================================
		private void LoadSettings()
		{
			// The key must match the one in SaveSettings; false is the value used when nothing is
			// stored.
			m_helper.LoadSettingCheckBox(chkAutoScreen, "발주퀵반품_미승인내역자동화면띄우기", false, null);
		}



		//=====================================================
		// IsChanged
		//=====================================================
		private bool IsChanged()
		{
			// IsChecked is a nullable bool, so an indeterminate (null) state never equals the
			// stored bool and counts as a change.
			if( ( bool)chkAutoScreen.Tag != chkAutoScreen.IsChecked) return true;

			return false;
		}




		//=====================================================
		// SaveSettings
		//=====================================================
		private bool SaveSettings()
		{
			m_helper.SaveSettingCheckBox(chkAutoScreen, "발주퀵반품_미승인내역자동화면띄우기", null);

			// Always reports success, so btnSave_Click always goes on to close the dialog.
			return true;
		}




		//=====================================================
		// chkAutoScreen_MouseMove
		//=====================================================
		private void chkAutoScreen_MouseMove(object sender, MouseEventArgs e)
		{
			// Runs on every mouse move over the checkbox and passes it, with a fixed identifier
			// string, to GMod.
			GMod.MsgDevelopmentNumber( this.chkAutoScreen, "#2354");
		}

		#endregion

		#endregion
	}
}
