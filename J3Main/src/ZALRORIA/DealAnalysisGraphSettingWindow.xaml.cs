/*
 * A settings dialog that stores a time-interval choice for the deal analysis graph, picked from
 * three radio buttons and kept under one config key that defaults to "60". On load, a shared
 * window check runs first, then the helper marks the radio button that matches the stored value.
 * Save writes the checked button's value back only when it differs from the stored one, then
 * closes with DialogResult true. Closing with unsaved changes asks for confirmation and can be
 * cancelled.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Interop;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Properties;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main.ZALRORIA
{
	[DesignTimeVisible(false)]
	public partial class DealAnalysisGraphSettingWindow : Window
	{
		private IConfigManager m_cfgForm = null;
		private OptionWindowHelper m_helper = null;

		#region 생성자/소멸자

		public DealAnalysisGraphSettingWindow( IConfigManager _cfgForm )
		{
			InitializeComponent();

			m_cfgForm = _cfgForm;
			m_helper = new OptionWindowHelper( _cfgForm );
		}
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// If nothing changed, an information message is shown and nothing is saved.
			if (!IsChanged())
			{
				MsgBox.ShowInformation(Properties.Resources.Str00813);
				return;
			}
			if (!SaveSettings()) return;
			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
			// A true DialogResult makes Window_Closing skip the unsaved-changes prompt.
			this.DialogResult = true;
			this.Close();
		}
		#endregion

		#region 이벤트 핸들러

		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}
			InitControls();
		}
		#endregion
		#region 메서드: 초기화/설정
		private bool InitControls()
		{
			LoadSettings();

			return true;
		}

		private RadioButton[] m_RadioArr_Time = null;
		private void LoadSettings()
		{
			
			m_RadioArr_Time = new RadioButton[] 
			{
				optTime1
				,optTime2
				,optTime3
			};
			m_helper.LoadSettingRadioButton(m_RadioArr_Time, "거래분석그래프_시간간격", 
				"60", null);

		}
		private bool IsChanged()
		{
			// Compares the stored string, or "60" when none is stored, with the checked button's
			// Tag; any difference counts as a change.
			if (m_cfgForm.GetValue("거래분석그래프_시간간격", "60") !=
					ControlsUtil.GetCheckedRadioButtonTag(m_RadioArr_Time))
				return true;

			return false;
		}
		private bool SaveSettings()
		{
			m_helper.SaveSettingRadioButton(m_RadioArr_Time, "거래분석그래프_시간간격", null);

			return true;
		}
		#endregion
		#region ■ 화면 종료 관련

		private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// Answering No cancels the close; otherwise the shared closing step runs.
			if (this.DialogResult != true && IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
			{
				e.Cancel = true;
				return;
			}

			GMod.WindowClosingCommon(this, m_cfgForm);
		}
		#endregion

	}
}
