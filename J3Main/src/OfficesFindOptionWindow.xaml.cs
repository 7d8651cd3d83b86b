/*
 * Edits the office search options: whether a default cursor position is used, which position is
 * chosen from a one-entry combo, the search limit box, and whether spaces are ignored when
 * searching. LoadSettings fills the controls, and each control's Tag holds the state IsChanged
 * compares against. SaveSettings writes back the two check boxes and the combo index. Closing with
 * unsaved changes asks for confirmation, and F2 triggers the save button.
 */
using System.Collections.Generic;
using System.ComponentModel;
//
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
//
using MjLib;
//
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
	/// <summary>
	/// OfficesFindOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OfficesFindOptionWindow : Window
	{
		OptionWindowHelper m_helper;
		IConfigManager m_cfgForm;

		// 생성자.
		public OfficesFindOptionWindow(IConfigManager _cfgForm)
		{
			InitializeComponent();

			m_helper = new OptionWindowHelper(_cfgForm);
			this.m_cfgForm = _cfgForm;
		}

		void Window_Loaded(object sender, RoutedEventArgs e)
		{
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
				// Answering No cancels the close. After a save DialogResult is true, so no prompt
				// appears.
				e.Cancel = true;
				return;
			}

			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl, Alt, Shift 조합 제외
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
		}

		#region << 버튼 이벤트 처리 >>

		void btnSave_Click(object sender, RoutedEventArgs e)
		{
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
			this.DialogResult = true;
		}

		#endregion

		#region << 화면 초기화 및 설정 >>

		private bool InitControls()
		{
			LoadSettings();

			return true;
		}

		private void LoadSettings()
		{
			#region << cmbAddSearch 초기화 >>

			// The list has one item with key 0, so index 0 is the only selectable position, which
			// matches the "0" default below.
			var list = new List<KeyValuePair<int, string>>();
			list.Add(new KeyValuePair<int, string>(0, "검색창"));
			cmbAddSearch.ItemsSource = list;

			#endregion

			m_helper.LoadSettingComboBoxIndex(cmbAddSearch, "기본커서위치", "0");
			m_helper.LoadSettingCheckBox(chkAddSearch, "기본커서사용여부", false);
			// The combo is enabled only while the check box is ticked, and chkAddSearch_Click
			// keeps the two in step after loading.
			cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;

			searchLimitBox.Setting(m_cfgForm);
			// The snapshot is taken after Setting applies the stored config, so later edits are
			// compared with the loaded values.
			searchLimitBox.Tag = new searchLimitBoxTag()
			{
				bIsChecked = searchLimitBox.IsChecked,
				iValue = searchLimitBox.Value
			};

			m_helper.LoadSettingCheckBox(chkCheckSpace, "검색시공백무시", false);
		}

		/// <summary>
		/// 값이 변경되었는지 확인한다.
		/// </summary>
		private bool IsChanged()
		{
			if ((bool)chkAddSearch.Tag != chkAddSearch.IsChecked) return true;
			// The combo's Tag is cast to int, so after loading it must hold an int.
			if ((int)cmbAddSearch.Tag != cmbAddSearch.SelectedIndex) return true;
			var obj = (searchLimitBoxTag)searchLimitBox.Tag;
			if (obj.bIsChecked != searchLimitBox.IsChecked) return true;
			if (obj.iValue != searchLimitBox.Value) return true;
			if ((bool)chkCheckSpace.Tag != chkCheckSpace.IsChecked) return true;
			
			return false;
		}

		private bool IsValid()
		{
			return true;
		}

		private bool SaveSettings()
		{
			// IsValid returns true, so as written this branch never stops the save.
			if (!IsValid())
			{
				return false;
			}

			// 설정저장
			m_helper.SaveSettingCheckBox(chkAddSearch, "기본커서사용여부");
			m_helper.SaveSettingComboBoxIndex(cmbAddSearch, "기본커서위치");

			m_helper.SaveSettingCheckBox(chkCheckSpace, "검색시공백무시");

			return true;
		}

		private void chkAddSearch_Click(object sender, RoutedEventArgs e)
		{
			cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
		}

		/// <summary>
		/// Holds the search limit box's state at load time. iValue is declared as decimal so it can
		/// hold the box's Value as assigned in LoadSettings.
		/// </summary>
		private class searchLimitBoxTag
        {
			public bool bIsChecked { get; set; }
			public decimal iValue { get; set; }
        }
		#endregion
	}
}
