/*
 * Edits two check box options and stores them, through OptionWindowHelper, in the config manager
 * passed in by the caller. Loading fills the boxes from named keys, IsChanged detects edits, and
 * Save or F2 writes the same keys and closes with DialogResult true; closing any other way asks
 * before dropping edits.
 */
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;
using DevExpress.Xpf.Docking;
using System.Diagnostics.Eventing.Reader;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using System.Speech.Recognition;
using NAudio.Wave;
using System.ComponentModel;
using System.Windows.Threading;

namespace J3Main
{
	/// <summary>
	/// StockCheckOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class StockCheckOptionWindow : Window
	{
		OptionWindowHelper m_helper = null;
		IConfigManager m_cfgForm = null;


		// ----------------------------------------------------------------
		public StockCheckOptionWindow( IConfigManager _cfgForm )
        {
			InitializeComponent();

			m_helper = new OptionWindowHelper( _cfgForm);
			m_cfgForm = _cfgForm;
		}
		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			if (!GMod.WindowLoadedCommon( this, m_cfgForm ))
			{
				Close();
				return;
			}

			InitControls();
		}
		private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// 저장되지 않은 변경 사항 처리
			if (DialogResult != true && IsChanged())
			{
				// Only reached when the window was not closed by a successful save; choosing No
				// cancels the close and keeps the edits on screen.
				if (MsgBox.ShowYesNo( this, Properties.Resources.MSG_NOT_SAVED_CLOSE ) == MessageBoxResult.No)
				{
					// do not close the window
					e.Cancel = true;
					return;
				}
			}

			GMod.WindowClosingCommon( this, m_cfgForm );
		}

		private void Window_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				// Routes an unmodified F2 through the save button so it goes through the same
				// checks as a click.
				ControlsUtil.PerformClick( btnSave );
				e.Handled = true;
			}
		}
		private void btnSave_Click( object sender, RoutedEventArgs e )
		{
			// 변경사항 없을 경우 무시
			if (!IsChanged())
			{
				MsgBox.ShowInformation( Properties.Resources.Str00813, "" );
				return;
			}
			if (!SaveSettings())
			{
				return;
			}

			FloatMsg.Show( Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000 );
			// Setting DialogResult closes the window, and because it is true Window_Closing skips
			// the unsaved-changes prompt.
			DialogResult = true;

		}
		private bool InitControls()
        {
			LoadSettings();

			return true;
		}


		// 설정불러오기
		private void LoadSettings()
        {
			// 구입가 보기
			m_helper.LoadSettingCheckBox(chkBuyPriceView, "실사재고_최종매입가_보기", false, m_cfgForm);

			// 오차 맞추기 전체선택
			m_helper.LoadSettingCheckBox(chkSaveDiffAll, "실사재고_오차맞춤_전체선택", false, m_cfgForm);
		}
		private bool IsChanged()
		{
			// Each Tag is expected to hold a bool to compare against; IsChecked is a nullable
			// bool, so an indeterminate box counts as changed.
			bool bol = (bool)chkBuyPriceView.Tag != chkBuyPriceView.IsChecked; if (bol) return true;

			bol = (bool)chkSaveDiffAll.Tag != chkSaveDiffAll.IsChecked; if (bol) return true;

			return false;
        }
		private bool IsValid()
        {
			return true;
        }
		private bool SaveSettings()
        {
			if (!IsValid()) return false;

			// Keys must match those in LoadSettings, or the saved value won't be read back.
			m_helper.SaveSettingCheckBox( chkBuyPriceView, "실사재고_최종매입가_보기", m_cfgForm );

			m_helper.SaveSettingCheckBox( chkSaveDiffAll, "실사재고_오차맞춤_전체선택", m_cfgForm );

			return true;
        }
		
		private void chkSaveDiffAll_MouseMove( object sender, MouseEventArgs e )
		{
			GMod.MsgDevelopmentNumber( sender, "#21446" );
		}
	}
}
