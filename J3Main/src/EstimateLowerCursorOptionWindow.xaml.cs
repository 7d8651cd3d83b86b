/*
 * Shows a grid of lower estimate cursor stops and one check box, loads their saved values through
 * OptionWindowHelper, and writes them back on F2 or the save button. Controls are set up only
 * after the common window-loaded step succeeds. Saving happens only when IsChanged finds the first
 * tab-stop row modified or the check box differing from its Tag. A successful save sets
 * DialogResult to true, which ends the dialog.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
//
using System.Windows.Controls;
//
using MjLib;
using MjLib.DB;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main {
	/// <summary>
	/// EstimateLowerCursorOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class EstimateLowerCursorOptionWindow : Window
	{
		IConfigManager m_cfgGrid;
		DataTable m_dtTableTabStop;
		OptionWindowHelper m_helper;

		// 생성자.
		public EstimateLowerCursorOptionWindow(IConfigManager _cfgForm)
		{
			InitializeComponent();

			m_cfgForm = _cfgForm;
			// Grid settings are keyed by this window's type name, so renaming the class would read
			// a different entry.
			m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);
			m_helper = new OptionWindowHelper(_cfgForm);
		}

		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before InitControls runs, so no
			// settings are loaded.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}

			InitControls();
		}

		void Window_Closing(object sender, CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Only a bare F2 saves; Ctrl, Alt or Shift with F2 pass through. Marking the key
			// handled keeps it from reaching the focused control.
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
			#region << 그리드 컬럼, 테이블 초기화 >>

			// Visibility follows the box and bowl flags; pce_qty is tied to the box flag, not a
			// flag of its own.
			dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
			if (!GVar.ConfigDB.AddonBoxPrice) dataGrid1.SetColumnHidden("box_price", true);
			
			m_dtTableTabStop = new DataTable();
			// LoadSettings fills this table, SaveSettings writes it, and IsChanged reads its first
			// row, so it must hold at least one row after loading.
			m_helper.InitColumnTabStop(dataGrid1, m_dtTableTabStop);
			
			#endregion

			LoadSettings();
			
			return true;
		}

		private void LoadSettings()
		{
			//견적 하부지정커서.
			m_helper.LoadSettingColumnTabStop(dataGrid1, m_dtTableTabStop, "MainGrid_TabStop", "pname;qty;price");
			m_helper.LoadSettingCheckBox(chkMultiSelFocus, "다중등록후새줄포커스", false);
		}

		private bool SaveSettings()
		{
			// 설정저장
			m_helper.SaveSettingColumnTabStop(m_dtTableTabStop, "MainGrid_TabStop");
			m_helper.SaveSettingCheckBox(chkMultiSelFocus, "다중등록후새줄포커스");

			return true;
		}

		private bool IsChanged()
		{
			// Only row 0 is examined, and only the Modified state counts as a change.
			if (m_dtTableTabStop.Rows[0].RowState == DataRowState.Modified) return true;
			if ((bool)chkMultiSelFocus.Tag != chkMultiSelFocus.IsChecked) return true;
			

			return false;
		}

		IConfigManager m_cfgForm;
 
		#endregion
	}
}
