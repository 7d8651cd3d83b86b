/*
 * Edits the warehouse search window's options: the default-cursor check box and position combo,
 * the result-limit box and the ignore-spaces check box. Settings are read from and written to an
 * IConfigManager through an OptionWindowHelper. On load, the shared window setup runs first, and
 * only if it succeeds does LoadSettings fill the controls. IsChanged compares the current control
 * state with the baseline held in each control's Tag. That comparison gates both the save button
 * and the unsaved-changes prompt on closing. A successful save sets DialogResult to true, which
 * closes the window without that prompt.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using J3Main;

namespace J3Main
{
	/// <summary>
	/// 창고 찾기창의 옵션윈도우입니다.
	/// </summary>
	public partial class StoreHousesFindOptionWindow : System.Windows.Window
	{
		#region Private 필드...
		/// <summary>
		/// Reads and writes single settings by key name, over the same config manager as m_cfgForm.
		/// </summary>
		J3Main.OptionWindowHelper m_helper = null;
		MjLib.IConfigManager m_cfgForm = null;		
		#endregion


		#region 생성자...
		/// <summary>
		/// 기본 생성자입니다.
		/// </summary>
		public StoreHousesFindOptionWindow( MjLib.IConfigManager _cfgForm )
		{
			InitializeComponent();

			m_helper = new J3Main.OptionWindowHelper( _cfgForm );
			m_cfgForm = _cfgForm;
		}
		#endregion


		#region WPF Events...

		#region Window Load 및 종료 이벤트...
		/// <summary>
		/// 윈도우 로드 이벤트입니다.
		/// </summary>
		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			// When the shared load step reports false, the window closes and control
			// initialization is skipped.
			if( GMod.WindowLoadedCommon( this, m_cfgForm ) == false )
			{
				Close();
				return;
			}

			InitControls();
		}

		/// <summary>
		/// 윈도우 닫기 이벤트입니다.
		/// </summary>
		private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// DialogResult true means a save just succeeded, so there is no prompt; otherwise
			// answering No cancels the close and also skips the shared closing step.
			if( DialogResult != true && IsChanged() == true )
				if( MjLib.MsgBox.ShowYesNo( this, Properties.Resources.MSG_NOT_SAVED_CLOSE ) == MessageBoxResult.No )
				{
					e.Cancel = true;
					return;
				}

			GMod.WindowClosingCommon( this, m_cfgForm );
		}

		private void Window_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			// Handling this in preview lets F2 save even while a child control has focus; F2 with
			// any modifier is ignored, and Handled stops further routing.
			if( e.Key == Key.F2 && (ModifierKeys)e.KeyboardDevice.Modifiers == ModifierKeys.None )
			{
				J3Main.Modules.ControlsUtil.PerformClick( btnSave );
				e.Handled = true;
			}
		}
		#endregion

		#region Button Click 이벤트
		private void btnSave_Click( object sender, RoutedEventArgs e )
		{
			// With nothing changed, the user is informed and the window stays open without
			// DialogResult being set.
			if( IsChanged() == false )
			{
				MsgBox.ShowInformation( Properties.Resources.Str00813 );
				return;
			}

			if( SaveSettings() == false )
				return;

			FloatMsg.Show( Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000 );
			// Setting DialogResult closes the dialog, and Window_Closing then skips the
			// unsaved-changes prompt.
			DialogResult = true;
		}
		#endregion

		#endregion


		#region Private Functions...

		/// <summary>
		/// 컨트롤을 초기화합니다.
		/// </summary>
		private bool InitControls()
		{
			LoadSettings();
			return true;
		}

		/// <summary>
		/// 설정된 값을 로딩합니다.
		/// </summary>
		private void LoadSettings()
		{
			// The combo gets a single entry with key 0, so the default index "0" selects that
			// entry.
			List<KeyValuePair<int, string>> csSearchType = new List<KeyValuePair<int, string>>();

			csSearchType.Add( new KeyValuePair<int, string>( 0, "검색창" ) );
			cmbAddSearch.ItemsSource = csSearchType;

			m_helper.LoadSettingComboBoxIndex( cmbAddSearch, "기본커서위치", "0" );
			m_helper.LoadSettingCheckBox( chkAddSearch, "기본커서사용여부", false );

            // The combo is usable only while the check box is ticked; IsChecked.Value requires a
            // non-null check state.
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;

			searchLimitBox.Setting( m_cfgForm );
			// The snapshot is taken after Setting, so IsChanged can compare against the loaded
			// check state and value.
			searchLimitBox.Tag = new searchLimitBoxTag
			{
				bIsChecked = searchLimitBox.IsChecked,
				iValue = searchLimitBox.Value
			};

			m_helper.LoadSettingCheckBox( chkCheckSpace, "검색시공백무시", false );
		}

		/// <summary>
		/// 설정값이 변경된 것이 있는지 검사합니다. 현재 컨트롤에 설정된 값과 로딩된 설정값을 비교합니다.
		/// </summary>
		private bool IsChanged()
		{
			#region 기본커서 사용여부 비교...
			// Tag must already hold the loaded bool here (an int for the combo below); a null Tag
			// makes the cast throw.
			if( (bool)chkAddSearch.Tag != chkAddSearch.IsChecked )
				return true;
			#endregion

			#region 기본커서 비교...
			if( (int)cmbAddSearch.Tag != cmbAddSearch.SelectedIndex )
				return true;
			#endregion
			
			#region 결과 표시 제한 비교...
			searchLimitBoxTag tag = (searchLimitBoxTag)searchLimitBox.Tag;

			if( tag.bIsChecked != searchLimitBox.IsChecked )
				return true;

			if( tag.iValue != searchLimitBox.Value )
				return true;
			#endregion

			#region 검색시공백무시 사용여부 비교...
			if( (bool)chkCheckSpace.Tag != chkCheckSpace.IsChecked )
				return true;
			#endregion

			// Each check returns on the first difference, so false means every control still
			// matches its baseline.
			return false;
		}

		/// <summary>
		/// 설정값이 제대로 입력되어있는지 검사합니다.
		/// </summary>
		private bool IsValid()
		{
			return true;
		}

		/// <summary>
		/// ini에 컨트롤에 설정된 값을 저장합니다.
		/// </summary>
		private bool SaveSettings()
		{
			// A false result aborts the save before any setting is written.
			if( IsValid() == false )
				return false;

			#region 기본커서 사용여부 저장...
			m_helper.SaveSettingCheckBox( chkAddSearch, "기본커서사용여부" );
			#endregion

			#region 기본커서 저장...
			m_helper.SaveSettingComboBoxIndex( cmbAddSearch, "기본커서위치" );
			#endregion

			#region 검색시공백무시 사용여부 저장...
			m_helper.SaveSettingCheckBox( chkCheckSpace, "검색시공백무시" );
			#endregion

			return true;
		}
		#endregion

		private void chkAddSearch_Click( object sender, RoutedEventArgs e )
		{
			// Keeps the combo's enabled state in step with the check box after the user toggles
			// it, matching what LoadSettings does on load.
			cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
		}

		#region Private 클래스..
		/// <summary>
		/// 조회시 결과표시 제한 컨트롤의 태그용 클래스.
		/// </summary>
		private class searchLimitBoxTag
		{
			/// <summary>
			/// These hold the loaded check state and value of searchLimitBox for IsChanged.
			/// </summary>
			public bool bIsChecked { get; set; }
			public decimal iValue { get; set; }
		}
		#endregion		
	}
}
